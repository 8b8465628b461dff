using UnityEngine;

public class GameInit : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Singleton<InitServices>.Instance.LoadService();
	}
	
}
