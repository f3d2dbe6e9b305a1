/*
 * Shows the clouds entry whose name matches, deactivates the rest, and moves this object to pos;
 * the cloud fades in only if pos is over one unit left of or below the old position.
 */
using UnityEngine;

public class HintsCloud : MonoBehaviour
{
    public GameObject[] clouds;        

    public void show(string nm, Vector3 pos)
    {
        foreach (var cloud in clouds)
        {
             cloud.SetActive(cloud.name == nm);

            if (cloud.name == nm)
            {
                if (transform.localPosition.x - pos.x > 1 || transform.localPosition.y - pos.y > 1)
                {
                    cloud.GetComponent<AlphaController>().show(0.3f, null, true);                    
                }
            }
        }
        transform.localPosition = pos;
    }

    public void hide()
    {
        // Moves this object to x and y 2000, keeping z.
        transform.localPosition = new Vector3(2000, 2000, transform.localPosition.z);
    }

    
}
