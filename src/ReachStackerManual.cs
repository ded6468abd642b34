/*
 * Turns keyboard, keypad and controller input into DriveReachStacker calls each frame, but only
 * while GlobalInterface reports isControlled; Start caches the DriveReachStacker before the first
 * Update.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
	public class ReachStackerManual : MonoBehaviour
	{
		private DriveReachStacker DriveScript;

		public ReachStackerManual()
		{
		}

		public virtual void Update()
		{
			ReachStackerManual self = this;
			if (RuntimeServices.ToBool(RuntimeServices.GetProperty(GetComponent(typeof(GlobalInterface)), "isControlled")))
			{
				self.HandleControls();
			}
		}

		public virtual void Start()
		{
			DriveScript = (DriveReachStacker)GetComponent(typeof(DriveReachStacker));
		}

		public virtual void HandleControls()
		{
			bool released = true;
			float gas = 0f;
			float steer = 0f;
			float extend = 0f;
			float raise = 0f;
			float widen = 0f;
			// Keyboard axes come first, scaled to steer ±50 and gas ±15; the controller axes below
			// only fill values still zero.
			steer = Input.GetAxis("KeyTurn") * 50f;
			gas = Input.GetAxis("KeyGas") * 15f;
			// Later checks win: holding 8 and 2 together gives raise -2.
			if (Input.GetKey(KeyCode.Keypad8))
			{
				raise = 2f;
			}
			if (Input.GetKey(KeyCode.Keypad2))
			{
				raise = -2f;
			}
			if (Input.GetKey(KeyCode.Keypad4))
			{
				widen = -1f;
			}
			if (Input.GetKey(KeyCode.Keypad6))
			{
				widen = 1f;
			}
			if (Input.GetKey(KeyCode.Keypad9))
			{
				extend = 1f;
			}
			if (Input.GetKey(KeyCode.Keypad3))
			{
				extend = -1f;
			}
			if (gas == 0f && Input.GetAxis("Gas") != 0f)
			{
				// Maps the Gas axis from -1..1 onto 15..0; for example -1 gives 15 and 0.5 gives
				// 3.75.
				gas = 15f - (Input.GetAxis("Gas") + 1f) * 7.5f;
			}
			if (steer == 0f)
			{
				steer = Input.GetAxis("Steer") * 50f;
			}
			if (raise == 0f)
			{
				raise = -2f * Input.GetAxis("Vertical");
			}
			if (extend == 0f)
			{
				extend = 12f * Input.GetAxis("Implement");
			}
			if (widen == 0f)
			{
				widen = Input.GetAxis("Hat_LR");
			}
			if (Input.GetButtonUp("ReverseToggle"))
			{
				DriveScript.ToggleDirection();
			}
			// Braking zeroes gas after the fallbacks, so it overrides every input source this
			// frame.
			if (Input.GetButton("Brake"))
			{
				DriveScript.Brake();
				gas = 0f;
			}
			if (Input.GetButtonUp("Brake"))
			{
				DriveScript.ResetBrake();
			}
			if (Input.GetButtonUp("Pickup"))
			{
				DriveScript.Pickup();
			}
			// released is true, so this fires on the frame Fire3 is let go.
			if (Input.GetButtonUp("Fire3") == released)
			{
				DriveScript.CameraSwap();
			}
			// All five values are sent every frame, so zero is sent when nothing is pressed.
			DriveScript.BoomExtend(extend);
			DriveScript.BoomRaise(raise);
			DriveScript.BoomWiden(widen);
			DriveScript.SetSteer(steer);
			DriveScript.SetGas(gas);
		}

		public virtual void Main()
		{
		}
	}
