/*
 * Holds the transform points a road segment exposes for obstacles, blocks and attaching terrain.
 */
using UnityEngine;

public class Scenario : MonoBehaviour {

	public Transform[] obstaclePointsLeft;
	public Transform[] obstaclePointsRight;
	public Transform leftBlockPoints;
	public Transform rightBlockPoints;
	public Transform roadTerrainPoint;
	public Transform connectionTerrainPoint;

	void Start () {
	
	}

	void Update () {
	
	}
}
