using UnityEngine;

/// <summary>
/// Plain floating item; its only difference is its type tag.
/// </summary>
public class Garbage : MovableItem
{
	public override void Awake ()
	{
		base.Awake ();
		this.type = ItemType.Garbage;
	}
	
	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
	}
	
	// Update is called once per frame
	public override void Update ()
	{
		base.Update ();
	}
}
