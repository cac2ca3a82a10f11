/*
 * Holds one timed effect entry: its time in seconds, the effect object, position, rotation and
 * scale, sorting layer and order, and three foldout flags. Comp sorts such entries by m_fTimeSec,
 * earliest first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EffectData {
    public float m_fTimeSec;
    public GameObject m_goEffect;
    public Vector3 m_goPos = new Vector3(0, 0, 0);
    public Vector3 m_goRotation = new Vector3(0, 0, 0);
    public Vector3 m_goScale = new Vector3(1, 1, 1);
    public int m_SortingLayerID;
    public int m_SortingOrder;
    public bool m_bFoldoutOpen = true;
    public bool m_bTransformFoldout = true;
    public bool m_bSortingFoldout = true;
}

public class Comp : IComparer<EffectData> {
    /// <summary>
    /// Null entries sort after every non-null entry, so a sorted list keeps them at the end, and
    /// two nulls count as equal. CompareTo on floats already gives -1, 0 or 1, so those values pass
    /// through unchanged.
    /// </summary>
    public int Compare(EffectData x, EffectData y) {
        if (x == null) {
            if (y == null) {
                return 0;
            } else {
                return 1;
            }
        } else {
            if (y == null) {
                return -1;
            } else {
                float retval = x.m_fTimeSec.CompareTo(y.m_fTimeSec);

                if (retval > 0) {
                    return 1;
                } else if (retval < 0) {
                    return -1;
                } else {
                    return 0;
                }
            }
        }
    }
}
