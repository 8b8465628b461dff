/*
 * Drives a thrown projectile that counts as active while its renderer is visible. throwExplosion
 * shows it, subscribes it to pause events and returns the launch velocity. A trigger hit plays
 * particle effects and damages destructible obstacles. One second later it is hidden and
 * re-parented. Call init first, because every other method uses its cached references.
 */
using UnityEngine;
using System.Collections;

public class ProjectileObject : MonoBehaviour {

    public float destroyDistance = 0;
    public ParticleSystem Distruction;
    public ParticleSystem GroundDistruction;


    private Transform startParent;
    private float distanceTravelled = 0;
    private int playerLayer;

    private GameObject thisGameObject;
    private Transform thisTransform;

    // Use this for initialization
    public void init ()
    {
        thisGameObject = gameObject;
        thisTransform = transform;
        playerLayer = LayerMask.NameToLayer("Player");
    }

    public bool isActive ()
    {
        return thisGameObject.renderer.enabled;
    }

	public void setStartParent (Transform parent) {

        startParent = parent;
	}
	
	// Update is called once per frame
	public  void Update ()
    {
       
	
	}

    public void transitionHeight ( float amount )
    {
 
        Vector3 movement = thisTransform.position;
        movement.y -= amount;
        thisTransform.position = movement;


    }

    public void OnTriggerEnter(Collider other)
    {
        // Player colliders and tutorial triggers are ignored entirely, so they never start the
        // deactivation delay.
        if(other.gameObject.layer == playerLayer)
        {
            return;
        }

        if(other.gameObject.GetComponent<TutorialTrigger>() != null)
        {
            return;
        }

        ObstacleObject obstacle;
        if ((obstacle = other.GetComponent<ObstacleObject>()) != null
			|| other.GetComponent<MovingObstacleObject> () != null)
        {
			
            Debug.Log("ObjectDistruction");
            Distruction.gameObject.SetActive(true);
            Distruction.Play();
            //destruct obstacle if this obstacle is destructible.
           if(obstacle != null && obstacle.isDestructible)
            obstacle.obstacleAttacked();
        }
        
        if(other.gameObject.layer == LayerMask.NameToLayer("Platform") ||other.gameObject.layer == LayerMask.NameToLayer("Floor"))
		{
			Debug.Log("GroundDistruction");
            GroundDistruction.gameObject.SetActive(true);
            GroundDistruction.Play();
           
        }
      
       // This runs for every other collider, even one that plays neither effect.
       StartCoroutine("DelayToDeactivate");
    }


    IEnumerator DelayToDeactivate()
    {
        yield return new WaitForSeconds(1.0f);
        deactivate();
    }

    private void deactivate ()
    {
        thisTransform.parent = startParent;
		thisGameObject.renderer.enabled = false;
        // This removes the handler that throwExplosion added, so each throw's pause subscription
        // lasts until one second after impact.
        GameManager.instance.onPauseGame -= gamePaused;
    }

    private void gamePaused (bool paused)
    {
        enabled = !paused;
    }

    public Vector3 throwExplosion (Vector3 target, float angle)
    {
        thisGameObject.renderer.enabled = true;
        Vector3 direction = target - transform.position;
        float deltaY = direction.y;
        direction.y = 0;

        float mag = direction.magnitude;

        float angleRad = angle * Mathf.Deg2Rad;

        direction.y = mag * Mathf.Tan (angleRad);
        // Shifting the range by deltaY over tan(angle) accounts for a target above or below the
        // start. For 10 units of flat distance at 45 degrees with deltaY 0, the direction becomes
        // (10 flat, 10 up).
        mag += deltaY / Mathf.Tan (angleRad);
        
        // This is the level-ground range formula. With a range of 10 at 45 degrees and gravity
        // 9.81, v = sqrt(98.1 / 1) ≈ 9.9. The angle must lie strictly between 0 and 90 degrees.
        float v = Mathf.Sqrt ((mag * Physics.gravity.magnitude) / Mathf.Sin (2*angleRad));


        GameManager.instance.onPauseGame += gamePaused; 
        return v * direction.normalized;
    }
}
