/*
 * Moves this object each frame along direction at a random speed between speedMin and speedMax.
 * When it drifts resetDistance away from parent, measured on the ground plane, it jumps back to
 * parent plus startPosition and gets a new speed.
 */
using System;
using UnityEngine;

public class CloudShadowController : MonoBehaviour
{
    public GameObject parent = null;
    /// <summary>
    /// Units per second, picked in Start and picked again at each reset.
    /// </summary>
    float _speed;
    public float speedMin = 150;
    public float speedMax = 300;
    public Vector3 direction = new Vector3(1.0f, 1.0f, 0.0f);
    public Vector3 startPosition = new Vector3(-2000.0f, 3000.0f, -2000.0f);
    public float resetDistance = 4000;

	// Use this for initialization
	void Start ()
    {
        _speed = UnityEngine.Random.Range(speedMin, speedMax);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (parent == null)
            return;

        // With the default direction, a speed of 200 and 0.02 s per frame, this gives (4, 4, 0)
        // per frame, applied in local space.
        Vector3 d = direction * _speed * Time.deltaTime;
        this.transform.Translate(d);

        // Only X and Z are compared, so height differences never trigger a reset.
        if (Vector2.Distance(new Vector2(parent.transform.position.x, parent.transform.position.z), new Vector2(this.transform.position.x, this.transform.position.z)) >= resetDistance)
        {
            this.transform.position = parent.transform.position + startPosition;
            _speed = UnityEngine.Random.Range(speedMin, speedMax);
        }
	}
}
