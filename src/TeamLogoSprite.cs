/*
 * Tags its object "DontMakePixelPerfect" when it starts.
 */
using UnityEngine;

public class TeamLogoSprite : MonoBehaviour {
    [SerializeField]
    private float size = 64;

    void Start()
    {
        this.tag = "DontMakePixelPerfect";
    }
}
