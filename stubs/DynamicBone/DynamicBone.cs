// Plain stand-in for the DynamicBone asset's bone physics (no simulation).
using System.Collections.Generic;
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
    public List<DynamicBoneCollider> m_Colliders = null;
}

public class DynamicBoneCollider : MonoBehaviour
{
}
