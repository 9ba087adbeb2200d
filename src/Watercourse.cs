/*
 * Builds a course from nodes placed along a finger's path and pushes items with it each physics
 * step. AddNode keeps nodes 1.5 to 3 apart: nearer ones are dropped and farther ones are replaced
 * by filler nodes. Each kept node is linked to the previous one and costs resources, and running
 * out completes the course. SetGameController must run before nodes are added, and
 * StartWatercourse before AddNode or FixedUpdate. Once every kept node is destroyed the course
 * marks itself empty and destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class Watercourse : MonoBehaviour
{
	#region Properties
	public const float MIN_NODE_DISTANCE = 1.5f, MAX_NODE_DISTANCE = 3f, MAX_SPEED = 5f;
	
	public bool permanent;
	public bool dynamicActivation = true;
	
	private List<WatercourseNode> nodes;
	private int fingerId = -1;
	
	private GameController gameController;
	private int destroyedNodesCount;
	private bool complete;
	private bool empty;
	
	// This list is precisely to avoid multiple OnTriggerEnter's
	private List<MovableItem> itemsOnCourse;
	#endregion
	
	#region MonoBehaviour cycle
	// Use this for initialization
	void Awake ()
	{
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	// OnFixedUpdate is called once per physics step
	void FixedUpdate ()
	{
		// Nodes are walked from last to first, so an item touching several nodes is pushed by the
		// farthest one along the course. It is pushed only once per step, because itemsOnCourse is
		// indexed by ItemId.
		for (int i = nodes.Count - 1; i >= 0; --i)
		{
			foreach (MovableItem item in nodes [i].ItemsOnContact)
			{
				if (itemsOnCourse [item.ItemId] == null)
				{
					if (nodes [i])
					{
						itemsOnCourse [item.ItemId] = item;
						nodes [i].ApplyImpulseToItem (item);
					}
				}
			}
		}
		// Resetting every slot lets each item be pushed again in the next physics step.
		ClearItemsArray ();
	}
	#endregion
	
	#region Properties	
	public int FingerId {
		get {
			return this.fingerId;
		}
	}
	#endregion
	
	#region Methods
	public void SetGameController (GameController gController)
	{
		this.gameController = gController;
		itemsOnCourse = new List<MovableItem> ();
		// Makes one slot per item the game controller counts; AddPossibleItem adds a slot for each
		// item created later.
		for (int i = 0; i < gameController.TotalItems; ++i)
		{
			itemsOnCourse.Add (null);
		}
	}
	
	public void AddPossibleItem ()
	{
		itemsOnCourse.Add (null);
	}
	
	public bool IsComplete ()
	{
		return this.complete;
	}
	
	public bool IsEmpty ()
	{
		return this.empty;
	}
	
	public void StartWatercourse (WatercourseNode firstNode, int fId)
	{
		this.nodes = new List<WatercourseNode> ();
		this.fingerId = fId;
		AddNode (firstNode);
	}
	
	public void AddNode (WatercourseNode node)
	{
		bool addNode = true;
		if (nodes.Count > 0)
		{
			WatercourseNode lastNode = nodes [nodes.Count - 1];
			float distance = Vector3.Distance(lastNode.transform.position, node.transform.position);
			
			if (distance < MIN_NODE_DISTANCE)
			{
				addNode = false;
			}
			else
			{
				if (distance > MAX_NODE_DISTANCE)
				{
					FillWithNodesBetween(lastNode, node, distance);
					// The far node itself is discarded, and filler nodes stepped toward it take
					// its place.
					addNode = false;
				}
			}
		}
		
		if (addNode)
		{
			AddNodeWithoutVerify (node);
		}
		else
		{
			// Discarded nodes never get a parent course, so OnNodeDestroy never counts their
			// destruction.
			node.DestroyNow ();	
		}
	}
	
	public void AddNodeAndComplete (WatercourseNode node)
	{
		AddNode (node);
		CompleteCourse ();
	}
	
	private void AddNodeWithoutVerify (WatercourseNode node)
	{

		if (!gameController.HasResources ())
		{
			node.DestroyNow ();
			return;
		}
		
		if (nodes.Count > 0)
		{
			WatercourseNode lastNode = nodes [nodes.Count - 1];
			lastNode.SetNextNode (node);
		}
		
		nodes.Add (node);
		node.SetParentCourse (this);
		
		#region gameController.DecreaseResources ()
		if (dynamicActivation)
		{
			node.Activate ();
			if (!permanent)
			{
				node.DestroyAfterLifetime ();
			}
		}
		
		// Resource cost: the first node is free, the second takes two and every later one takes
		// one, so a four-node course costs four.
		if (nodes.Count > 1)
		{
			gameController.DecreaseResources ();
			if (nodes.Count == 2)
			{
				gameController.DecreaseResources ();
			}
		}
		
		if (!gameController.HasResources ())
		{
			CompleteCourse ();
		}
		#endregion
	}
	
	/**
	 * This method is called from each node of this watercourse
	 * when they are destroyed
	 */
	public void OnNodeDestroy ()
	{
		destroyedNodesCount++;
		// Only nodes added to the list report back, so this fires when the last kept node is gone.
		if (destroyedNodesCount == nodes.Count)
		{
			this.empty = true;
			if (gameController)
			{
				gameController.CleanEmptyWatercourses ();
				DestroyCourse ();
			}
		}
	}
	
	public void ClearCourse ()
	{
		foreach (WatercourseNode node in nodes)
		{
			if (node)
			{
				node.DestroyNow ();
			}
		}
	}
	
	public void DestroyCourse ()
	{
		Destroy (this.gameObject);
	}
	
	public void CompleteCourse ()
	{
		if (complete)
		{
			return;
		}
		this.complete = true;

		if (!dynamicActivation)
		{
			// Without dynamic activation, nodes stay inactive until completion. Then all activate
			// together, and unless the course is permanent, node i is destroyed 0.05·i s after its
			// lifetime, so node 10 goes half a second after node 0.
			for (int i = 0; i < nodes.Count; ++i)
			{
				nodes [i].Activate ();
				
				if (!permanent)
				{
					//Waits and destroys each node in a certain order
					nodes [i].DestroyAfterLifetime (nodes [i].lifeTime + (i * 0.05f));
				}
			}
		}
	}
	
	/// <summary>
	/// Steps from the last node toward toNode in MIN_NODE_DISTANCE strides until the remaining gap is
	/// shorter than that or resources run out. A gap of 4 gives two new nodes, at 1.5 and 3.
	/// </summary>
	private void FillWithNodesBetween (WatercourseNode fromNode, WatercourseNode toNode, float distance)
	{
		Vector3 pathVector = toNode.transform.position - fromNode.transform.position;
		pathVector.Normalize ();
		
		pathVector *= MIN_NODE_DISTANCE;
		
		while (distance >= MIN_NODE_DISTANCE && gameController.HasResources ())
		{
			WatercourseNode lastNode = nodes [nodes.Count - 1];
			WatercourseNode nextNode = (Instantiate (gameController.courseNode, lastNode.transform.position + pathVector, Quaternion.identity)) as WatercourseNode;
			// Distance is measured again from the new node, so the loop stops once the gap left is
			// under 1.5 or resources run out inside AddNodeWithoutVerify.
			distance = Vector3.Distance (nextNode.transform.position, toNode.transform.position);
		
			AddNodeWithoutVerify (nextNode);
		}
	}
	
	private void ClearItemsArray ()
	{
		for (int i = 0; i < itemsOnCourse.Count; ++i)
		{
			itemsOnCourse [i] = null;
		}
	}
	#endregion
}
