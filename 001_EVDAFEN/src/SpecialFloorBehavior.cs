/*
 * Base for components on a Floor's GameObject. Awake caches the Floor for subclasses, and
 * PlayAnimation plays a clip on every segment that has it.
 */
using UnityEngine;

public class SpecialFloorBehavior : MonoBehaviour {

    protected Floor _myFloor;

    protected void Awake() {
        _myFloor = GetComponent<Floor>();
    }

    protected void PlayAnimation(string pKey) {
        foreach (var segments in _myFloor.SegmentMetadata) {
            if (segments.Segment != null && segments.Segment.animation != null && segments.Segment.animation[pKey] != null) {
                segments.Segment.animation.Play(pKey);
            }
        }
    }
}
