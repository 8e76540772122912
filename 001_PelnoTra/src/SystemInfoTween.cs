/*
 * Moves and fades a UIWidget from fromPos and fromAlp to toPos and toAlp over duringTime seconds
 * whenever Play is called, then disables itself.
 */
using UnityEngine;
public class SystemInfoTween : MonoBehaviour
{


    private float endTime;
    private Vector3 currentPosition;

    public float duringTime;
    [Range(0, 1)]
    public float fromAlp=1;
    [Range(0, 1)]
    public float toAlp;
    UIWidget widget;

    public Vector3 fromPos=Vector3.zero;
    public Vector3 toPos=Vector3.zero;

	// Use this for initialization
    void Awake()
    {
        widget = GetComponent<UIWidget>();
        
    }
    // Update is called once per frame
    void Update()
    {
        if (widget != null)
        {
            if (endTime > Time.time)
            {
                // Equals elapsed time over duration: with duringTime 2 and Play at 10, time 11
                // gives 0.5. A duringTime of 0 makes endTime equal the start time, so the first
                // Update jumps to the end values without dividing.
                float ratio = (Time.time + duringTime - endTime) / duringTime;
                widget.alpha = fromAlp+(toAlp-fromAlp)*ratio;
                transform.localPosition = fromPos + (toPos - fromPos) * ratio;
                return;
            }
            this.enabled = false;
            widget.alpha = toAlp;
            this.transform.localPosition = toPos;
        }
        else
        {
            this.enabled = false;
        }
    }
    public void Play()
    {
        endTime = duringTime + Time.time;
        widget.alpha = fromAlp;
        transform.localPosition = fromPos;
        this.enabled = true;
    }
}
