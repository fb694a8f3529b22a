using UnityEngine;

public class BulletSpawnerTrigger : MonoBehaviour {

    public TestBulletSpawner spawner;
	// Use this for initialization
	void Start () {
        // Keeps the spawner off until the player enters, then turns it on once and removes the
        // trigger.
        if(spawner!=null)
        {
            spawner.gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag != "Player") return;
        if(spawner!=null)
        {
            spawner.gameObject.SetActive(true);
        }
        Destroy(gameObject);
    }
}
