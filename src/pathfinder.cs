using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player. It walks itself cell by cell along the shortest free path to the goal, and waits
/// while a box moves, while paused, or when no path is open.
/// </summary>
public class pathfinder : MonoBehaviour {

	public float speed;
	public int score;
	public int scoreDepth;
	public int scoreMultipier;
	public int stars;
	public bool objectiveCompleted;
	public bool paused;
	public GameObject boxpushing;

	private Vector3 startPosition;
	private Vector3 target;
	private bool walking;
	private Transform goal;

	void Start () {
		startPosition = transform.position;
		goal = GameObject.FindGameObjectsWithTag("Finish")[0].transform;
	}

	void Update () {
		if(paused) {
			return;
		}
		if(!walking && !objectiveCompleted && boxpushing == null) {
			findPath();
		}
		if(walking) {
			// MoveTowards lands exactly on the target, which goalArea needs.
			transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
			walking = transform.position != target;
		}
	}

	/// <summary>
	/// Breadth-first over whole cells (x and z), at most 400 of them. A step is blocked as
	/// movableBox.checkForward blocks a box: a line 0.2 up that ignores pickups.
	/// </summary>
	void findPath () {
		int mask = ~(1 << LayerMask.NameToLayer("PickupLayer"));
		Vector3 from = cell(transform.position);
		Vector3 to = cell(new Vector3(goal.position.x, from.y, goal.position.z));
		Vector3[] steps = { Vector3.right, Vector3.forward, -Vector3.right, -Vector3.forward };
		Dictionary<Vector3, Vector3> cameFrom = new Dictionary<Vector3, Vector3>();
		Queue<Vector3> open = new Queue<Vector3>();
		open.Enqueue(from);
		cameFrom[from] = from;
		RaycastHit hit;
		while(open.Count > 0 && cameFrom.Count < 400) {
			Vector3 here = open.Dequeue();
			if(here == to) {
				if(here == from) {
					return;
				}
				while(cameFrom[here] != from) {
					here = cameFrom[here];
				}
				startWalking(here);
				return;
			}
			foreach(Vector3 step in steps) {
				Vector3 next = here + step;
				if(!cameFrom.ContainsKey(next) && !Physics.Linecast(here + Vector3.up * 0.2f, next + Vector3.up * 0.2f, out hit, mask)) {
					cameFrom[next] = here;
					open.Enqueue(next);
				}
			}
		}
	}

	Vector3 cell (Vector3 position) {
		return new Vector3(Mathf.Round(position.x), position.y, Mathf.Round(position.z));
	}

	public void startWalking (Vector3 destination) {
		target = destination;
		walking = true;
	}

	public void Respawn () {
		transform.position = startPosition;
		walking = false;
	}

	public void UpdateScore () {
		score = scoreDepth;
	}
}
