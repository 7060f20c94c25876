/*
 * Gives this image its own material copy, so setting the shader's _Run float to 0 or 1 stops or
 * resumes only this loading indicator.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingController : MonoBehaviour
{
    private Material _material;

    void Start()
    {
        var image = this.GetComponent<Image>();
        _material = Instantiate(image.material);
        image.material = _material;
    }

    public void Stop()
    {
        _material.SetFloat("_Run", 0);
    }

    public void Resume()
    {
        _material.SetFloat("_Run", 1);
    }
}
