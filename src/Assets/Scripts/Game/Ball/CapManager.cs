/*
 * Component with empty Start and Update; RoleManager finds it with GetComponentInChildren to reach
 * the hat objects under it.
 */
using UnityEngine;

public class CapManager : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
