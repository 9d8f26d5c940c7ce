/*
 * Nexus building asset with no fields beyond Building.
 */
namespace SO
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "Nexus", menuName = "SO/Building/Nexus", order = 1)]
    public class Nexus : Building
    {
    }
}
