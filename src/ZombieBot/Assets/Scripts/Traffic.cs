/*
 * Keeps a spawned car dormant until it comes within the camera's far clip distance ahead, then
 * switches on its physics, collider, sound and DestroyBy component. It launches the car forward
 * and drives its rear wheels for as long as it is non-kinematic. Once the game is over, it stops
 * the engine sound from looping.
 */
using UnityEngine;

public class Traffic : MonoBehaviour
{
    public int way;

    public float motorForce;

    public WheelCollider[] wheelsRear;

	public MeshRenderer carBody;

    private GameController gameController;

    // Use this for initialization
    void Start()
    {

        // Spawns with physics and collision off; the disabled BoxCollider also serves as the
        // marker that this car has not been activated yet.
        GetComponent<Rigidbody>().isKinematic = true;
        if (GetComponent<AudioSource>())
        {
            GetComponent<AudioSource>().enabled = false;
        }
        GetComponent<BoxCollider>().enabled = false;
        GetComponent<DestroyBy>().enabled = false;


    }

    void StartCar()
    {
        if (motorForce != 0)
        {
            // Integer Random.Range excludes 14, so the car starts at 11, 12 or 13 units per second
            // along +z; a car with zero motorForce is never launched.
            GetComponent<Rigidbody>().velocity = new Vector3(0, 0, Random.Range(11, 14));
        }

    }

    void FixedUpdate()
    {

        // Torque is applied only after activation has made the body non-kinematic and only for
        // cars that have a motorForce.
        if (!GetComponent<Rigidbody>().isKinematic && motorForce != 0)
        {
            //applied power to back wheels
            foreach (WheelCollider wc in wheelsRear)
            {


                wc.motorTorque = motorForce;
            }
        }

    }

    // Update is called once per frame
    void Update()
    {

        // Activates once the car is nearer than the far clip plane ahead of the camera; the
        // collider check makes this happen only once.
        if (Camera.main.transform.position.z + Camera.main.farClipPlane > transform.position.z && GetComponent<BoxCollider>().enabled == false)
        {
            GetComponent<Rigidbody>().isKinematic = false;
            if (GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().enabled = true;
            }
            GetComponent<BoxCollider>().enabled = true;
            GetComponent<DestroyBy>().enabled = true;
            StartCar();
        }

        if (!gameController)
        {

            // The controller is looked up lazily and once, because Start never assigns it.
            gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();


        }
        else if (gameController.gameOver)
        {
            // Turning off looping lets the current engine clip finish instead of repeating after
            // game over.
            if (GetComponent<AudioSource>() && GetComponent<AudioSource>().loop)
            {
                GetComponent<AudioSource>().loop = false;
            }


        }


    }

}
