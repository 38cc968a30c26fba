/*
 * Moves one sphere through fall and shift animations started by outside calls, and spins it while
 * the pointer is over it. ActivateGravity and ActivateShift store a target and a speed. Update
 * then moves the object down in y or left in x each frame until it reaches the target, snaps it
 * there and decrements a static counter on SphereGenerator. Mouse events pick a spin direction and
 * forward hover and exit to the camera's SphereGenerator component by name. After exit, Update
 * keeps rotating until the angle lands near a multiple of anglestep, then resets the rotation to
 * zero.
 */
using System;
[System.Serializable]
public class SphereManager : UnityEngine.MonoBehaviour
{
	bool DoFallAnimation;
	bool DoShiftAnimation;
	UnityEngine.Vector3 FallToPos;
	UnityEngine.Vector3 StartPos;
	UnityEngine.Vector3 ShiftToPos;
	UnityEngine.GameObject CameraObject;
	System.Object CameraClass;
	float DeltaMove;
	int DeltaCount;
	bool BackToNormal;
	float deltax;
	float deltay;
	int anglestep;
	public SphereManager()
	{
		anglestep = 90;
	}
	public virtual void Start()
	{
		// A selection set above two snaps the spin back at half turns; otherwise it snaps at
		// quarter turns.
		if ((GUISettingss.selectionSet > 2))
		{
			anglestep = 180;
		}
		else
		{
			anglestep = 90;
		}
		BackToNormal = false;
		CameraObject = UnityEngine.GameObject.FindWithTag("MainCamera");
		// The component is held untyped, so its methods are later called by name at run time.
		CameraClass = CameraObject.GetComponent("SphereGenerator");
	}
	public virtual void Update()
	{
		if (DoFallAnimation)
		{
			UnityEngine.Vector3 position = this.gameObject.transform.position;
			if ((position.y > this.FallToPos.y))
			{
				// Moves DeltaMove units per second; for example, speed 5 over a 0.02 s frame moves
				// 0.1 down.
				position.y = (position.y - (this.DeltaMove * UnityEngine.Time.deltaTime));
				this.gameObject.transform.position = position;
			}
			else
			{
				if ((position.y <= this.FallToPos.y))
				{
					// Snapping to the exact target removes the last frame's overshoot before the
					// counter is released.
					this.gameObject.transform.position = FallToPos;
					DoFallAnimation = false;
					global::SphereGenerator.FallingObjectCount--;
				}
			}
		}
		else
		{
			// A shift only advances on frames with no fall running, so a fall started mid-shift
			// pauses the shift.
			if (DoShiftAnimation)
			{
				UnityEngine.Vector3 position = this.gameObject.transform.position;
				if ((position.x > ShiftToPos.x))
				{
					position.x = (position.x - (this.DeltaMove * UnityEngine.Time.deltaTime));
					this.gameObject.transform.position = position;
				}
				else
				{
					if ((position.x <= ShiftToPos.x))
					{
						this.gameObject.transform.position = ShiftToPos;
						DoShiftAnimation = false;
						global::SphereGenerator.SphereShiftCount--;
						DeltaCount--;
					}
				}
			}
		}
		if (BackToNormal)
		{
			if ((deltax != 0))
			{
				this.transform.Rotate(0, (UnityEngine.Time.deltaTime * deltax), 0);
				// Spinning continues until the angle is within 5 degrees above a multiple of
				// anglestep; with anglestep 90, y 183 gives 3 and stops, while y 200 gives 20 and
				// continues.
				if ((((this.transform.eulerAngles.y % anglestep) >= 5) || ((this.transform.eulerAngles.y % anglestep) <= (-5))))
				{
				}
				else
				{
					// Resets all three angles, not just this axis, and ends the return spin.
					this.transform.eulerAngles = UnityEngine.Vector3.zero;
					BackToNormal = false;
					deltax = 0;
				}
			}
			if ((deltay != 0))
			{
				this.transform.Rotate((UnityEngine.Time.deltaTime * deltay), 0, 0);
				if ((((this.transform.eulerAngles.x % anglestep) >= 5) || ((this.transform.eulerAngles.x % anglestep) <= (-5))))
				{
				}
				else
				{
					this.transform.eulerAngles = UnityEngine.Vector3.zero;
					BackToNormal = false;
					deltay = 0;
				}
			}
			// Ends the return phase when there is no spin left to finish.
			if (((deltax == 0) && (deltay == 0)))
			{
				BackToNormal = false;
			}
		}
	}
	public virtual void OnMouseExit()
	{
		UnityScript.Lang.UnityRuntimeServices.Invoke(CameraClass, "MouseExit", new System.Object[]{}, typeof(UnityEngine.MonoBehaviour));
		// Lets Update finish rotating to a snapped angle after the pointer leaves.
		BackToNormal = true;
	}
	public virtual void OnMouseEnter()
	{
		// No new direction is picked while a return spin is running.
		if ((!BackToNormal))
		{
			UnityEngine.Vector3 mouseWorldPos = UnityEngine.Camera.main.ScreenToWorldPoint(new UnityEngine.Vector3(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y, 0));
			// The larger offset wins: a horizontal offset sets a y-axis spin of 100 degrees per
			// second, and a vertical offset sets an x-axis spin.
			if ((UnityEngine.Mathf.Abs((mouseWorldPos.x - this.transform.position.x)) > UnityEngine.Mathf.Abs((mouseWorldPos.y - this.transform.position.y))))
			{
				if ((mouseWorldPos.x > this.transform.position.x))
				{
					deltax = 100;
				}
				else
				{
					deltax = -100;
				}
			}
			else
			{
				if ((mouseWorldPos.y > this.transform.position.y))
				{
					deltay = -100;
				}
				else
				{
					deltay = 100;
				}
			}
		}
	}
	public virtual void OnMouseOver()
	{
		this.transform.Rotate(0, (UnityEngine.Time.deltaTime * deltax), 0);
		this.transform.Rotate((UnityEngine.Time.deltaTime * deltay), 0, 0);
		// Forwards only if the SphereGenerator component was found.
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(CameraClass))
		{
			UnityScript.Lang.UnityRuntimeServices.Invoke(CameraClass, "MouseOver", new System.Object[]{this.gameObject}, typeof(UnityEngine.MonoBehaviour));
		}
	}
	public virtual void OnMouseDown()
	{
		if ((!DoShiftAnimation))
		{
			// Clicks raise SphereGenerator's static resortFlag unless this sphere is mid-shift.
			global::SphereGenerator.resortFlag = true;
		}
	}
	public virtual void ActivateShift(UnityEngine.Vector3 NewPosition, float Speed)
	{
		ShiftToPos = NewPosition;
		DeltaMove = Speed;
		// Counts requested shifts; Update decrements it when a shift completes.
		DeltaCount++;
		DoShiftAnimation = true;
	}
	public virtual void ActivateGravity(UnityEngine.Vector3 FallPos, float Speed)
	{
		// A fall only moves down, so if FallPos.y is not below the current height, Update snaps
		// there on the next frame.
		FallToPos = FallPos;
		DeltaMove = Speed;
		DoFallAnimation = true;
	}
	public static void Main(){}
}
