/*
 * MonoBehaviour with empty Start and Update; it holds no data and does nothing.
 */
using UnityEngine;

public class GameConfig : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }
}
