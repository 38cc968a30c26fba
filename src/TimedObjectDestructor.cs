/*
 * Destroys its game object timeOut seconds after Awake, optionally detaching children first.
 */
using System;
[System.Serializable]
public class TimedObjectDestructor : UnityEngine.MonoBehaviour
{
	public float timeOut;
	public bool detachChildren;
	public TimedObjectDestructor()
	{
		timeOut = 1.0F;
	}
	public virtual void Awake()
	{
		// timeOut is read only here, so later changes do not reschedule.
		Invoke("DestroyNow", timeOut);
	}
	public virtual void DestroyNow()
	{
		if (detachChildren)
		{
			this.transform.DetachChildren();
		}
		UnityEngine.Object.DestroyObject(this.gameObject);
	}
	public static void Main(){}
}
