/*
 * Pulses the Arrows transform's uniform scale back and forth between 1 and 1 + Length, advancing
 * Speed units per second.
 */
using Assets.Scripts.Components.Popups;
using UnityEngine;


public class CategoryPlacerButtonTargetEffect : MonoBehaviour
{
    public Transform Arrows;
    public float Speed = 26f;
    public float Length = 1f;
    public GameObject UpArrow, DownArrow, LeftArrow, RightArrow;


    void Update()
    {
        float scale = 1 + Mathf.PingPong(Time.time * Speed, Length);
        Arrows.transform.localScale = Vector3.one * scale;
    }

}
