using UnityEngine;
using Assets.Scripts.Controllers;

/// <summary>
/// Empty placeholder component with no behaviour.
/// </summary>
public class MovieComponent : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
