/*
 * Streams an endless road by recycling a fixed set of scenario sections and repopulating each one
 * with random content. Start copies the zombie prefabs into a pool and dresses every section with
 * random side blocks and connection terrain. It places a road terrain only on the second section.
 * Each frame after the player is found and while the game is running, any section the camera has
 * passed by more than 100 units jumps ahead of the others. The wave advances, and obstacles,
 * zombies and traffic are spawned across that section's road length. Fresh terrain and blocks are
 * then placed at the section's anchor points. The frozen lists hold the objects spawned in the
 * current batch so that new spawns can be spaced against them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScenarioManager : MonoBehaviour
{
    /// <summary>
    /// Recycled road sections; each needs a Scenario component for its anchor points, and Start
    /// indexes element 1, so at least two are required.
    /// </summary>
    public GameObject[] scenarios;

    public GameObject[] zombiesArray;

    public GameObject[] specialZombies;

    public GameObject[] obstacles;

    public GameObject[] traffic;

    public GameObject[] crashedTraffic;

    public GameObject[] items;

    public GameObject[] leftBlocks;

    public GameObject[] rightBlocks;

    public GameObject[] roadTerrains;

    public GameObject[] connectionTerrains;

    /// <summary>
    /// Lane x coordinates shared by zombies and traffic; the chosen index is stored on each car as
    /// Traffic.way for the same-lane spacing check.
    /// </summary>
    public float[] trafficWayPosition;

    public float trafficPositionY;

    public float zombiePositionY;

    public float obstaclePositionY;

    public GameController gameController;

	/// <summary>
	/// Spawn pool filled from zombiesArray in Start; zombie indices are drawn from its Count.
	/// </summary>
	public IList<GameObject> zombies = new List<GameObject>();

	private GameObject player;
	/// <summary>
	/// Each frozen list collects the objects spawned in the current batch and is cleared after that
	/// batch's last spawn, so spacing only compares objects from one recycling.
	/// </summary>
	public IList<GameObject> frozenTraffic = new List<GameObject>();
	public IList<GameObject> frozenZombies = new List<GameObject>();
	public IList<GameObject> frozenObstacles = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        // Copies the inspector array into the list before any spawning, since Update draws zombie
        // prefabs from this list.
        for (int i = 0; i < zombiesArray.Length; i++)
        {
			zombies.Add (zombiesArray [i]);
        }


        // Gives every section its initial blocks and connection terrain; from then on, Update
        // redresses a section only when it is recycled.
        foreach(GameObject scenario in scenarios)
        {

            //Generate Terrains and Blocks on lanes
            int leftBlockIndex = Random.Range(0, leftBlocks.Length);
            int rightBlockIndex = Random.Range(0, rightBlocks.Length);
            int connectionTerrainIndex = Random.Range(0, connectionTerrains.Length);
            Instantiate(leftBlocks[leftBlockIndex], scenario.GetComponent<Scenario>().leftBlockPoints.position, Quaternion.identity);
            Instantiate(rightBlocks[rightBlockIndex], scenario.GetComponent<Scenario>().rightBlockPoints.position, Quaternion.identity);
            Instantiate(connectionTerrains[connectionTerrainIndex], scenario.GetComponent<Scenario>().connectionTerrainPoint.position, Quaternion.identity);
        }

        //Generate Road on second scenario
        int roadTerrainIndex = Random.Range(0, roadTerrains.Length);
        // Only the second section gets a road at start; the others receive a road when they are
        // first recycled.
        Instantiate(roadTerrains[roadTerrainIndex], scenarios[1].GetComponent<Scenario>().roadTerrainPoint.position, Quaternion.identity);
    }

    // Update is called once per frame
    void Update()
    {
		// Nothing is spawned until an object tagged Player exists. The lookup repeats every frame
		// until one is found, and recycling stops once the game is over.
		if (player == null) {
			player = GameObject.FindGameObjectWithTag ("Player");
		} else if(!gameController.gameOver){
            foreach (GameObject scenario in scenarios) 
            {
                

                // A section recycles once the camera is more than 100 units past its origin; for
                // example, camera z 350 recycles a section at z 240 but not one at z 260.
                if(Camera.main.transform.position.z - 100 > scenario.transform.position.z)
                {
                    // Jumps the section forward by the combined length of all sections at 120
                    // units each, so with 3 sections a section at z 240 moves to z 600, ahead of
                    // the others.
                    scenario.transform.position = new Vector3(scenario.transform.position.x, scenario.transform.position.y, scenario.transform.position.z + scenarios.Length * 120);

                    //Increase the number of traffic, Change waves.
                    gameController.NextWave();

                    //Generate random Zombie, Traffic count
                    int zombieNum = Random.Range(gameController.zombieCount / 2, gameController.zombieCount);
                    int obstacleNum = Random.Range(1, gameController.obstacleCount);
                    // With integer bounds one apart and the upper excluded, this yields
                    // trafficCount - 1.
                    int trafficCount = Random.Range(gameController.trafficCount - 1, gameController.trafficCount);

                    //Generate Terrains and Blocks randomly
                    int leftBlockIndex = Random.Range(0, leftBlocks.Length);
                    int rightBlockIndex = Random.Range(0, rightBlocks.Length);
                    int roadTerrainIndex = Random.Range(0, roadTerrains.Length);
                    int connectionTerrainIndex = Random.Range(0, connectionTerrains.Length);

                    //Generate Obstacles
                    float roadTerrainLength = roadTerrains[roadTerrainIndex].GetComponent<Terrain>().terrainData.size.z;
                    for (int i = 0; i < obstacleNum; i++)
                    {

                        //Spawn obstacles on left side of map
                        int obstacle = Random.Range(0, obstacles.Length);
                        // x falls between the two left obstacle points, and z stays within
                        // length/2.3 of the section origin. For example, length 230 gives offsets
                        // of -100 to 100.
                        Vector3 obstaclePosition = new Vector3(
                            Random.Range(scenario.GetComponent<Scenario>().obstaclePointsLeft[0].position.x, scenario.GetComponent<Scenario>().obstaclePointsLeft[1].position.x),
                            obstaclePositionY,
                            Random.Range(-roadTerrainLength / 2.3f, roadTerrainLength / 2.3f) + scenario.transform.position.z
                            );

                        // When the check finds a spawn within 6 units in z of a listed object, it
                        // rerolls both the prefab and the position once.
                        for (int li = 0; li < frozenObstacles.Count; li++)
                        {
                            if (frozenZombies[li].transform.position.z - obstaclePosition.z < 6)
                            {
                                if (frozenZombies[li].transform.position.z - obstaclePosition.z > -6)
                                {
                                    obstacle = Random.Range(0, obstacles.Length);
                                    obstaclePosition = new Vector3(
                                    Random.Range(scenario.GetComponent<Scenario>().obstaclePointsLeft[0].position.x, scenario.GetComponent<Scenario>().obstaclePointsLeft[1].position.x),
                                    obstaclePositionY,
                                    Random.Range(-roadTerrainLength / 2.3f, roadTerrainLength / 2.3f) + scenario.transform.position.z
                                    );
                                }
                            }
                        }

                        Instantiate(obstacles[obstacle], obstaclePosition, new Quaternion(0, 1, 0, 1));



                        //Spawn obstacles on right side of map
                        obstacle = Random.Range(0, obstacles.Length);

                        Vector3 obstaclePosition2 = new Vector3(
                            Random.Range(scenario.GetComponent<Scenario>().obstaclePointsRight[0].position.x, scenario.GetComponent<Scenario>().obstaclePointsRight[1].position.x),
                            obstaclePositionY,
                            Random.Range(-roadTerrainLength / 2.3f, roadTerrainLength / 2.3f) + scenario.transform.position.z
                            );

                        for (int li = 0; li < frozenObstacles.Count; li++)
                        {
                            if (frozenZombies[li].transform.position.z - obstaclePosition2.z < 6)
                            {
                                if (frozenZombies[li].transform.position.z - obstaclePosition2.z > -6)
                                {
                                    obstacle = Random.Range(0, obstacles.Length);
                                    obstaclePosition2 = new Vector3(
                                        Random.Range(scenario.GetComponent<Scenario>().obstaclePointsRight[0].position.x, scenario.GetComponent<Scenario>().obstaclePointsRight[1].position.x),
                                        obstaclePositionY,
                                        Random.Range(-roadTerrainLength / 2.3f, roadTerrainLength / 2.3f) + scenario.transform.position.z
                                    );
                                }
                            }


                        }

                        Instantiate(obstacles[obstacle], obstaclePosition2, new Quaternion(0, 1, 0, 1));



                        // Clears the list after the last pair so the next recycled section starts
                        // with an empty batch.
                        if (i + 1 == obstacleNum)
                        {
							frozenObstacles.Clear ();
                        }

                    }

                    //Generate Zombies
                    for (int i = 0; i < zombieNum; i++)
                    {

                        int wayPosition = Random.Range(0, trafficWayPosition.Length);
                        // Picks a lane and a prefab for each zombie; z can span the whole road
                        // length, half a length either side of the section origin.
                        int zombie = Random.Range(0, zombies.Count);

                        Vector3 zombiePosition = new Vector3(
                            trafficWayPosition[wayPosition], trafficPositionY, Random.Range(-roadTerrainLength / 2, roadTerrainLength / 2) + scenario.transform.position.z);

                        // Integer Range gives a random facing from 0 to 358 degrees.
                        Vector3 zombieAngle = new Vector3(
                            0, Random.Range(0, 359), 0);


                        // Rerolls a zombie that lands within 1 unit in x and 8 units in z of a
                        // zombie already placed in this batch.
                        for (int li = 0; li < frozenZombies.Count; li++)
                        {
                            if (frozenZombies[li].transform.position.x - zombiePosition.x < 1)
                            {
                                if (frozenZombies[li].transform.position.x - zombiePosition.x > -1)
                                {
                                    if (frozenZombies[li].transform.position.z - zombiePosition.z < 8)
                                    {
                                        if (frozenZombies[li].transform.position.z - zombiePosition.z > -8)
                                        {
                                            zombie = Random.Range(0, zombies.Count);
                                            wayPosition = Random.Range(0, trafficWayPosition.Length);
                                            zombiePosition = new Vector3(
                                                trafficWayPosition[wayPosition], trafficPositionY, Random.Range(-roadTerrainLength / 2, roadTerrainLength / 2) + scenario.transform.position.z);
                                            // Resets the counter so the rerolled position is
                                            // compared against the list again, instead of only
                                            // against the entries after the clash.
                                            li = 0;
                                        }
                                    }
                                }
                            }

                        }

                        GameObject instantiateZombie = Instantiate(zombies[zombie], zombiePosition, new Quaternion(0, 0, 0, 0)) as GameObject;
						if (instantiateZombie.GetComponent<Animator> ()) {
							// Starts the Walk animation at a random normalized time from 0 to
							// 0.99, so zombies in a batch do not walk in step.
							instantiateZombie.GetComponent<Animator> ().Play ("Walk", 0, Random.Range (0, 100) / 100f);
						}
                        instantiateZombie.transform.eulerAngles = zombieAngle; 
						// The zombie is added before the last-spawn check, so the check below
						// empties the list at the end of each batch.
						frozenZombies.Add(instantiateZombie);
						if (i + 1 == zombieNum) {
							frozenZombies.Clear ();
						}
                    }



                    //Generate traffic and Instantiate Terrain Blocks.
                    for (int i = 0; i < trafficCount; i++)
                    {

                        //Instantiate Traffic

                        int wayPosition = Random.Range(0, trafficWayPosition.Length);
                        int traffic = Random.Range(0, this.traffic.Length);

                        Vector3 trafficPosition =
                            new Vector3(trafficWayPosition[wayPosition], trafficPositionY, Random.Range(-roadTerrainLength / 2, roadTerrainLength / 3) + scenario.transform.position.z);
                        Quaternion trafficAngle = new Quaternion(0, 0, 0, 0);

                        for (int li = 0; li < frozenTraffic.Count; li++)
                        {
							// Only cars in the same lane clash. Any car within 25 units in z gets
							// a new lane and z, and the scan is reset.
							if (frozenTraffic [li].GetComponent<Traffic> ().way == wayPosition) {
								if (frozenTraffic [li].transform.position.z - trafficPosition.z < 25) {
									if (frozenTraffic [li].transform.position.z - trafficPosition.z > -25) {
										wayPosition = Random.Range (0, trafficWayPosition.Length);
										trafficPosition = 
											new Vector3 (trafficWayPosition [wayPosition], trafficPositionY, Random.Range (-roadTerrainLength / 2, roadTerrainLength / 3) + scenario.transform.position.z);
										li = 0;
									}
								}
							}
              
                        }

						GameObject instantiateTraffic = Instantiate (this.traffic [traffic], trafficPosition, trafficAngle) as GameObject;
						// Stores the lane index so later cars in this batch can tell which lane
						// this one uses.
						instantiateTraffic.GetComponent<Traffic> ().way = wayPosition;
						frozenTraffic.Add(instantiateTraffic);

						if (i + 1 == trafficCount) {
							frozenTraffic.Clear ();
						}
                    
                    }



                    // Terrain and blocks are placed after the content, at the section's moved
                    // anchor points, using the indices drawn at the start of this recycle.
                    Instantiate(leftBlocks[leftBlockIndex], scenario.GetComponent<Scenario>().leftBlockPoints.position, Quaternion.identity);
                    Instantiate(rightBlocks[rightBlockIndex], scenario.GetComponent<Scenario>().rightBlockPoints.position, Quaternion.identity);
                    Instantiate(roadTerrains[roadTerrainIndex], scenario.GetComponent<Scenario>().roadTerrainPoint.position, Quaternion.identity);
                    Instantiate(connectionTerrains[connectionTerrainIndex], scenario.GetComponent<Scenario>().connectionTerrainPoint.position, Quaternion.identity);

                }


            }


        }
    }
}
