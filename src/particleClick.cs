/*
 * On a left click, replaces this object with a particle burst shaped like its own mesh, then hides
 * the renderer; the enabled check means a hidden object no longer bursts.
 */
using UnityEngine;

public class particleClick : MonoBehaviour
{

    public GameObject particle;
    public bool exactHit = true;

    public void OnMouseDown()
    {
        if (Input.GetMouseButton(0) && this.renderer.enabled)
        {

            if (this.exactHit)
            {
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                var hit = new RaycastHit();
                // The click counts only if the ray from the cursor hits this object's own collider
                // within 400 units.
                if (this.collider.Raycast(ray, out hit, 400))
                {
                    // copy mesh of 3d to particle
                    particle.GetComponent(typeof(ParticleEmitter)).GetComponent<MeshFilter>().mesh = (this.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;

                    // proper scale
                    particle.transform.localScale = this.transform.localScale;

                    Instantiate(particle, this.transform.position, this.transform.rotation);

                    this.renderer.enabled = false;
                }
            }
            else
            {
                // copy mesh of 3d to particle
                particle.GetComponent(typeof(ParticleEmitter)).GetComponent<MeshFilter>().mesh = (this.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;

                // proper scale
                particle.transform.localScale = this.transform.localScale;

                Instantiate(particle, this.transform.position, this.transform.rotation);

                this.renderer.enabled = false;
            }
        }
    }
}
