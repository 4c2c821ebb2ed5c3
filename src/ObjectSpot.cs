using UnityEngine;

/// <summary>
/// A place in the level where an object is built from its fab. FabData is the object holding the
/// spot's data, such as WifiData.
/// </summary>
public class ObjectSpot : MonoBehaviour
{
    public GameObject fab_data;

    public GameObject FabData
    {
        get { return fab_data; }
    }

    /// <summary>
    /// On the object standing on a spot: that spot.
    /// </summary>
    public class ObjectSpotChild : MonoBehaviour
    {
        public ObjectSpot spot;
    }
}
