/*
 * Moves the camera toward a target each physics step, keeping z at -10 so the 2D scene stays in
 * view.
 */
using UnityEngine;

public class Data_摄像机跟踪Sxj : MonoBehaviour
{
    public Transform 跟踪目标;

    private void Start()
    {

    }

    private void Update()
    {
        
    }

    private void FixedUpdate()
    {
        if (跟踪目标 != null)
        {
            // Each step closes part of the remaining gap, giving a smooth follow.
            transform.position = Vector3.Lerp(transform.position, 跟踪目标.transform.position, Time.deltaTime * 5);
            transform.position = new Vector3(transform.position.x, transform.position.y,-10);
        }
    }
}
