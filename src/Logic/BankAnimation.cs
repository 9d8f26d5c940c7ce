/*
 * Component with an empty Start and no other behaviour.
 */
using UnityEngine;

namespace Logic
{
    public class BankAnimation : MonoBehaviour
    {
        void Start()
        {

        }
    }
}
