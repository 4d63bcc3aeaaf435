using UnityEngine;

public class Init : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
		// Replaces any old _Main with a new copy from the prefab, so the managers start over from
		// scratch.
		Destroy(GameObject.Find("_Main"));
		GameObject _main = (GameObject)Instantiate(Resources.Load("Prefabs/Game_Logic/_Main", typeof(GameObject)));
		_main.name = "_Main";
		BuzzManager.GetInstance().SetWorldCenter(transform.Find("_world_center"));
		BuzzManager.GetInstance().SetBuzzPos(transform.Find("Buzz"));
		// The Init object removes itself once the world centre and Buzz position have been handed
		// over.
		Destroy(gameObject);
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
