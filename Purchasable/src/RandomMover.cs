using UnityEngine;

public class RandomMover : MonoBehaviour
{
    private Vector3 destination;
    public float movementSpeed = 2.0f; // Set the movement speed of your character

    public void Start()
    {
        SetRandomDestination();
    }

    public void Update()
    {
        // Move the character towards the destination
        transform.position = Vector3.MoveTowards(transform.position, destination, movementSpeed * Time.deltaTime);

        // Check if the character has reached the destination
        if (Vector3.Distance(transform.position, destination) < 0.1f)
        {
            SetRandomDestination(); // Set a new random destination
        }
    }

    /// <summary>
    /// Random.Range with int arguments excludes the max. x and z are whole numbers from -5 to 4,
    /// and y is always 0.
    /// </summary>
    public void SetRandomDestination()
    {
        // Generate a random destination position within the field boundaries
        destination = new Vector3(
            UnityEngine.Random.Range(-5, 5),
            UnityEngine.Random.Range(0, 1),
            UnityEngine.Random.Range(-5, 5)
        );
    }
}
