/*
 * Terrain asset with no fields beyond PlacableObject, listed in the asset menu under SO/Terrain.
 */
namespace SO
{
    using UnityEngine;


    [CreateAssetMenu(fileName = "Wasser", menuName = "SO/Terrain/Wasser", order = 1)]
    public class Stone : PlacableObject
    {
    }
}
