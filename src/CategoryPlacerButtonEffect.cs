/*
 * Marks a button as waiting for placement. Start dims every RawImage under it to 60% opacity, and
 * Update then rocks it around its z axis. PlacementTerminated restores the saved rotation and full
 * white colour, then removes only this component, so the object itself stays.
 */
using Assets.Scripts.Components.Popups;
using UnityEngine;
using UnityEngine.UI;


public class CategoryPlacerButtonEffect : MonoBehaviour
{
    private float _delay;
    private Quaternion _origin;

    public int index;


    public float Speed = 26f;
    public float MaxAngle = 5;
    void Start()
    {
        _delay = Random.Range(0f, 0.2f);
        _origin = transform.localRotation;

       foreach(Transform t in GetComponentsInChildren<Transform>())
        {
            if (t.GetComponent<RawImage>() != null)
            {
                t.GetComponent<RawImage>().color = new Color(1, 1, 1, 0.6f);
            }
        }

    }

    void Update()
    {
        // With Speed 26 and MaxAngle 5, PingPong sweeps 0 to 5, and the offset below maps that to
        // -2.5 to 2.5 degrees. The random delay gives each button its own phase.
        float rotation = Mathf.PingPong((_delay + Time.time) * Speed, MaxAngle);
        this.transform.localEulerAngles = new Vector3(0, 0, -MaxAngle/2 + rotation);

    }

    public void PlacementTerminated()
    {
        transform.localRotation = _origin;

        foreach (Transform t in GetComponentsInChildren<Transform>())
        {
            if (t.GetComponent<RawImage>() != null)
            {
                t.GetComponent<RawImage>().color = Color.white;
            }
        }

        Destroy(this);
    }
}
