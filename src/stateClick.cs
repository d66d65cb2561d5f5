using UnityEngine;

public class stateClick : MonoBehaviour
{
    public string state = "";
    public string returnState = "None";
    public bool exactHit = false;
    public bool turnColliderOff = false;

    public void OnMouseDown()
    {
        // ignore if already playing, and no return state - click repetition
        if (this.animation.IsPlaying(this.state) && this.returnState == "")
        {
            // With returnState left at its default "None", this early return does not apply;
            // repeated clicks then fall through to the checks below.
            return;
        }

        if (Input.GetMouseButton(0))
        {
            if (this.exactHit)
            {
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                var hit = new RaycastHit();

                if (this.collider.Raycast(ray, out hit, 400))
                {
                    // if animation is already playing and the return state is legit
                    if (this.animation.IsPlaying(this.state) && this.animation[this.returnState])
                    {
                        // A click during the forward clip plays the return clip, but only if a
                        // clip named returnState exists.
                        this.animation.Play(this.returnState);
                    }
                    else if (!this.animation.IsPlaying(this.state))
                    {
                        this.animation.Play(this.state);
                    }

                    // 0 out the collider, so it will no longer be hit
                    if (this.turnColliderOff)
                    {
                        this.collider.transform.localScale = new Vector3(0, 0, 0);
                    }
                }
            }
            else
            {
                // if animation is already playing and the return state is legit
                if (this.animation.IsPlaying(this.state) && this.animation[this.returnState])
                {
                    this.animation.Play(this.returnState);
                }
                else
                {
                    // Unlike the exact-hit branch, this restarts the forward clip when it is
                    // playing and no return clip exists.
                    this.animation.Play(this.state);
                }

                // 0 out the collider, so it will no longer be hit
                if (this.turnColliderOff)
                {
                    this.collider.transform.localScale = new Vector3(0, 0, 0);
                }
            }
        }
    }
}
