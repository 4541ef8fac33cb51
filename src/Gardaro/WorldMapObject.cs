/*
 * Component holding the static place data of a world map object.
 */
using UnityEngine;

namespace Gardaro
{
    public class WorldMapObject : MonoBehaviour
    {
        public StaticPlaceData place;
    }
}
