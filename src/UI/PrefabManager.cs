/*
 * Holds public, Inspector-assigned scene references for other UI code to read: the camera, mana
 * and gold icon textures, parents for collected and 3D items, the collect point, the sound
 * manager, text colors and crystal sprites; it has no behaviour.
 */
using System.Collections.Generic;
using Mono;
using UnityEngine;


namespace UI
{
    public class PrefabManager : MonoBehaviour
    {
        public Camera Cam;  

        [Header("Icons")]
        public Texture texture_icon_mana;
        public Texture texture_icon_gold;

        public Transform TransParent_ItemColector;
        public RectTransform RectTrans_itemColectPoint;
        public SoundManager SoundManager;
        [SerializeField] public Color Col_txt_main;
        [SerializeField] public Color Col_txt_highlight;
        [SerializeField] public Color Col_txt_secondary;
        [SerializeField] public Color Col_txt_Energy;
        [SerializeField] public Color Col_txt_Warning;
        [SerializeField] public List<Sprite> CristallsSprites;
        public Transform TransParent_3dItem; 
    }
}
