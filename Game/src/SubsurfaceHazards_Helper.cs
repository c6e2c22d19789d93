/*
 * Serializable records wrap a scene transform and keep its starting local position. The helper
 * holds the table and chair records and stores each start position in Awake, before any tween
 * moves them.
 */
using UnityEngine;

[System.Serializable]
public class SubsurfaceHazards_HelperData
{
    public UnityEngine.Transform Transform;
    public Vector3 LocalPosition
    {
        get
        {
            // This reads the live transform, so the value changes as tweens move the object.
            return Transform.localPosition;
        }
    }
	public UnityEngine.GameObject GameObject
    {
        get
        {
            return Transform.gameObject;
        }
    }
    public Vector3 StartPosition = Vector3.zero;
}

public class SubsurfaceHazards_Helper : MonoBehaviour
{
    public SubsurfaceHazards_HelperData TableHelper;
    public SubsurfaceHazards_HelperData[] ChairHelpers;

    private void Awake()
    {
        TableHelper.StartPosition = TableHelper.LocalPosition;
        foreach (var helper in ChairHelpers)
        {
            helper.StartPosition = helper.LocalPosition;
        }
    }
}
