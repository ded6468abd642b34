/*
 * Runs a timed arcade round for one reach stacker. Start hands control to the machine, spawns the
 * first road truck and launches GameLoop, which picks a target container, awards points for
 * lifting it and more for setting it onto the truck, then spawns the next truck. Update ties
 * control to the pause menu, advances the clock and ends the round on timeout or when the machine
 * strays too far. OnGUI draws score, time, warnings and markers leading to the target, and on game
 * over passes the score to PauseMenu instead. TargetContainer, myRoadTruck, Score, warnings and
 * gameOver are the state these methods share.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
	public class ReachStackerArcadeCoordinator : MonoBehaviour
	{
		public GameObject ReachStacker;

		public Transform[] RoadTruckTemplate;

		public Transform HighlighterTemplate;

		public float RoadTruckInterarrival;

		public int MaxRoadTrucks;

		/// <summary>
		/// Every truck CreateTruck spawns is appended here through AddRoadTruck.
		/// </summary>
		public UnityScript.Lang.Array RoadTrucks;

		/// <summary>
		/// Gains 100 per pickup and up to 500 per delivery, scaled by how close the container lands
		/// to the truck's ContainerPoint.
		/// </summary>
		public int Score;

		public GUISkin customSkin;

		public GUISkin warningSkin;

		/// <summary>
		/// Number of ShowWarning coroutines still running; the warning label shows while this is
		/// above zero.
		/// </summary>
		public int warnings;

		public string thewarning;

		public GameObject reticle;

		/// <summary>
		/// Truck currently waiting for the target container; replaced right after each delivery.
		/// </summary>
		public Transform myRoadTruck;

		public float gametime;

		public bool gameOver;

		/// <summary>
		/// Round length in seconds; Start overwrites it with 360.
		/// </summary>
		public int EndTime;

		/// <summary>
		/// OnGUI switches their SepiaToneEffect on only while the pause menu is in menu mode.
		/// </summary>
		public Transform[] Cameras;

		/// <summary>
		/// Null until PickContainer finds one; GameLoop treats a non-null parent as the container
		/// being held.
		/// </summary>
		public GameObject TargetContainer;

		public float Interarrival;

		public Camera reachCamera;

		public Camera miniCamera;

		public Texture2D reticleTexture;

		public Texture2D arrowTexture;

		public Texture2D ulcTexture;

		public Texture2D urcTexture;

		public Texture2D llcTexture;

		public Texture2D lrcTexture;

		public Texture2D minimapTexture;

		public ReachStackerArcadeCoordinator()
		{
		}

		public virtual void Update()
		{
			ReachStackerArcadeCoordinator self = this;
			self.ManageLists();
			// isControlled is rewritten every frame, so control follows the pause menu's started
			// flag and is withdrawn once gameOver is set.
			if (RuntimeServices.ToBool(RuntimeServices.GetProperty(GetComponent("PauseMenu"), "started")) && !gameOver)
			{
				RuntimeServices.SetProperty(ReachStacker.GetComponent("GlobalInterface"), "isControlled", true);
			}
			else
			{
				RuntimeServices.SetProperty(ReachStacker.GetComponent("GlobalInterface"), "isControlled", false);
			}
			gametime += Time.deltaTime;
			// Distance from the fixed point (470, 32, 310): beyond 100 units shows a warning,
			// beyond 130 ends the round.
			if (Vector3.Distance(ReachStacker.transform.position, new Vector3(470f, 32f, 310f)) > 100f)
			{
				// A fresh one-second warning starts every frame while out of range, so the label
				// stays up until about a second after returning.
				StartCoroutine_Auto(self.ShowWarning("Get Back to Work!", 1f));
				if (Vector3.Distance(ReachStacker.transform.position, new Vector3(470f, 32f, 310f)) > 130f)
				{
					gameOver = true;
				}
			}
			// Nothing here sets gameOver back to false, so the round stays over once time runs
			// out.
			if (gametime >= (float)EndTime)
			{
				gameOver = true;
			}
		}

		public virtual void Start()
		{
			ReachStackerArcadeCoordinator self = this;
			RuntimeServices.SetProperty(ReachStacker.GetComponent("GlobalInterface"), "isControlled", true);
			RuntimeServices.SetProperty(ReachStacker.GetComponent("GlobalInterface"), "isCameraActive", true);
			RuntimeServices.SetProperty(ReachStacker.GetComponent("GlobalInterface"), "isSelected", true);
			// The truck is created before GameLoop starts so myRoadTruck is set on its first pass.
			myRoadTruck = self.CreateTruck();
			StartCoroutine_Auto(self.GameLoop());
			gametime = 0f;
			gameOver = false;
			EndTime = 360;
		}

		public virtual IEnumerator GameLoop()
		{
			// Per-target progress flags, kept across yields and reset after each delivery.
			bool pickedUp = false;
			bool delivered = false;
			float distance = 0f;
			while (true)
			{
				if (TargetContainer == null)
				{
					PickContainer();
					// With no container left to pick, this pass is skipped and the next one tries again.
					if (TargetContainer == null)
					{
						yield return null;
						continue;
					}
				}
				// Awards the 100 pickup points once per target, on the first frame its parent is
				// set.
				if (!pickedUp && TargetContainer.transform.parent != null)
				{
					pickedUp = true;
					Score += 100;
				}
				if (!delivered && TargetContainer.transform.parent == null)
				{
					// Measured every frame while the container is loose, against the current
					// truck's ContainerPoint.
					distance = Vector3.Distance((Vector3)RuntimeServices.GetProperty(RuntimeServices.GetProperty(myRoadTruck.GetComponent("AIRoadTruck"), "ContainerPoint"), "position"), TargetContainer.transform.position);
					if (distance < 1f)
					{
						RuntimeServices.SetProperty(myRoadTruck.GetComponent("AIRoadTruck"), "OkToGo", true);
						delivered = true;
						// Example: distance 0.2 gives (1 - 0.2) * 500 = 400 points; the sum is
						// truncated to int.
						Score = (int)(Score + (1f - distance) * 500f);
						pickedUp = false;
						delivered = false;
						// Clearing the target makes the next pass call PickContainer for a new
						// one.
						TargetContainer = null;
						myRoadTruck = CreateTruck();
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// Keeps sampling row 10, tier 7, length 1 at a random slot 4 to 9 until a downward ray
		/// from 30 units above lands higher than 33; leaves no target once every slot 4 to 9 has
		/// been sampled and none qualifies.
		/// </summary>
		public virtual void PickContainer()
		{
			TargetContainer = null;
			int slot = 0;
			int tried = 0;
			Vector3 position = Vector3.zero;
			// tried holds a bit for each slot sampled; 1008 has the bits of slots 4 to 9.
			while (TargetContainer == null && tried != 1008)
			{
				// Random.Range with ints excludes the upper bound, so slot is 4 to 9, and slots
				// may repeat.
				slot = (int)Mathf.Floor((float)UnityEngine.Random.Range(4, 10));
				// Example: slot 4 sets bit 16; the loop can end without a hit only after all six
				// slots have been drawn at least once.
				tried |= 1 << slot;
				position = (Vector3)UnityScript.Lang.UnityRuntimeServices.Invoke(GetComponent("Globals"), "CalcContainerPosition", new object[]
				{
					10,
					slot,
					7,
					1
				}, typeof(MonoBehaviour));
				// Lifting the point 30 units starts the ray above the stack so it hits the topmost
				// collider below.
				position += new Vector3(0f, 30f, 0f);
				RaycastHit hit = default(RaycastHit);
				if (Physics.Raycast(position, -Vector3.up, out hit) && hit.point.y > 33f)
				{
					TargetContainer = hit.transform.gameObject;
					break;
				}
			}
			if (TargetContainer != null)
			{
				// Detaching the container makes GameLoop see it as not yet picked up until
				// something parents it again.
				TargetContainer.transform.parent = null;
			}
		}

		public virtual void Awake()
		{
			RoadTrucks = new UnityScript.Lang.Array();
			Score = 0;
			thewarning = string.Empty;
		}

		public virtual IEnumerator ShowWarning(string warning, float duration)
		{
			// A counter rather than a flag, so an earlier warning expiring does not hide a later
			// one still running.
			warnings++;
			thewarning = warning;
			yield return new WaitForSeconds(duration);
			warnings--;
		}

		public virtual Transform CreateTruck()
		{
			ReachStackerArcadeCoordinator self = this;
			Transform truck = null;
			int index = 0;
			Quaternion rotation = default(Quaternion);
			rotation = Quaternion.Euler(0f, 90f, 0f);
			// Integer Random.Range excludes the maximum, so any template index can be chosen.
			index = (int)Mathf.Floor((float)UnityEngine.Random.Range(0, RoadTruckTemplate.Length));
			Transform[] templates = RoadTruckTemplate;
			// Trucks spawn at (385, 32, 380), turned 90 degrees about the vertical axis.
			truck = (Transform)UnityEngine.Object.Instantiate(templates[RuntimeServices.NormalizeArrayIndex(templates, index)], new Vector3(385f, 32f, 380f), rotation);
			self.AddRoadTruck(truck);
			// AIRoadTruck properties are set by name at runtime: parking permission, then waiting
			// area, parking spot and exit point.
			RuntimeServices.SetProperty(truck.GetComponent("AIRoadTruck"), "OkToPark", true);
			RuntimeServices.SetProperty(truck.GetComponent("AIRoadTruck"), "WaitToParkArea", new Vector3(425f, 32f, 380f));
			RuntimeServices.SetProperty(truck.GetComponent("AIRoadTruck"), "ParkingSpot", new Vector3(480f, 32f, 380f));
			RuntimeServices.SetProperty(truck.GetComponent("AIRoadTruck"), "ExitPoint", new Vector3(655f, 32f, 430f));
			return truck;
		}

		public virtual void AddRoadTruck(Transform newTruck)
		{
			RoadTrucks.Add(newTruck);
		}

		public virtual float GetExponential(float lambda)
		{
			float result = 0f;
			float uniform = 0f;
			uniform = UnityEngine.Random.value;
			// Random.value can return exactly 1, which would make Log(1 - uniform) the log of
			// zero; 1 is mapped to 0 instead.
			if (uniform == 1f)
			{
				uniform = 0f;
			}
			// Inverse-transform sample of an exponential with rate lambda; example: uniform 0.5
			// and lambda 2 give ln 2 / 2, about 0.35.
			result = -1f * Mathf.Log(1f - uniform) / lambda;
			return result;
		}

		public virtual void OnGUI()
		{
			// Sepia is switched off on every call and back on just below while the pause menu is
			// in menu mode.
			Transform[] array = this.Cameras;
			for (int i = 0; i < array.Length; i++)
			{
				Transform transform = array[i];
				RuntimeServices.SetProperty(transform.GetComponent("SepiaToneEffect"), "enabled", false);
			}
			if (RuntimeServices.ToBool(RuntimeServices.GetProperty(GetComponent("PauseMenu"), "menuMode")))
			{
				Transform[] array2 = Cameras;
				for (int j = 0; j < array2.Length; j++)
				{
					Transform transform2 = array2[j];
					RuntimeServices.SetProperty(transform2.GetComponent("SepiaToneEffect"), "enabled", true);
				}
				return;
			}
			if (gameOver)
			{
				// On game over the HUD is replaced by handing the final score to PauseMenu.
				RuntimeServices.SetProperty(GetComponent("PauseMenu"), "gameOver", true);
				RuntimeServices.SetProperty(GetComponent("PauseMenu"), "finalScore", Score);
				return;
			}
			GUI.skin = customSkin;
			// Scales a 1024 by 768 layout to the real screen; on a 2048 by 1536 screen every label
			// is drawn twice as large.
			Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f * (float)Screen.width / 1024f, 1f * (float)Screen.height / 768f, 1f));
			GUI.matrix = matrix;
			GUI.Label(new Rect((float)(1024 - 100), 0f, 100f, 50f), "$" + Score);
			// Format "#.0" shows 12.34 as 12.3 and 0.5 as .5.
			GUI.Label(new Rect(10f, 0f, 500f, 50f), "Time Left: " + ((float)this.EndTime - gametime).ToString("#.0"));
			if (warnings > 0)
			{
				GUI.skin = warningSkin;
				// Centred in the 1024 by 768 layout: x = 212, y = 334.
				GUI.Label(new Rect((float)((1024 - 600) / 2), (float)((768 - 100) / 2), 600f, 100f), thewarning);
			}
			// Markers are shown only while the target is not held.
			if (TargetContainer != null && TargetContainer.transform.parent == null)
			{
				bool onScreen = default(bool);
				// Markers are placed in real pixels, so the layout scaling is dropped.
				GUI.matrix = Matrix4x4.identity;
				Vector3 miniPoint = miniCamera.WorldToScreenPoint(TargetContainer.transform.position);
				// WorldToScreenPoint measures y from the bottom and GUI from the top, so y is
				// flipped.
				miniPoint.y = (float)Screen.height - miniPoint.y;
				GUI.DrawTexture(new Rect(miniPoint.x - 16f, miniPoint.y - 16f, 32f, 32f), minimapTexture);
				Vector3 screenPoint = reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new Vector3(0f, 1.3f, 0f));
				screenPoint.y = (float)Screen.height - screenPoint.y;
				// Degrees of the direction from screen centre to the target in GUI coordinates, 0
				// pointing down and 90 pointing right.
				float angle = Mathf.Atan2(screenPoint.x - (float)(Screen.width / 2), screenPoint.y - (float)(Screen.height / 2)) * 57.29578f;
				int x = (int)screenPoint.x;
				int y = (int)screenPoint.y;
				onScreen = true;
				// Negative z means the target is behind the camera, so the arrow is put on the
				// edge opposite the projected point: a point right of centre sends it to the left
				// edge at 270 degrees.
				if (screenPoint.z < 0f)
				{
					onScreen = false;
					if ((float)x > (float)Screen.width / 2f)
					{
						x = 0;
						angle = 270f;
					}
					else
					{
						x = Screen.width - 32;
						angle = 90f;
					}
					y = Screen.height / 2;
				}
				else if (y > 0 && y < Screen.height && x > 0 && x < Screen.width)
				{
					float minX = 0f;
					float minY = 0f;
					float maxX = 0f;
					float maxY = 0f;
					UnityScript.Lang.Array corners = null;
					corners = new UnityScript.Lang.Array();
					// Projects the eight corners of a box 2.4 wide, 12.2 long and 2.6 high around
					// the container's position to bracket it on screen.
					corners.Add(reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new Vector3(1.2f, 0f, 6.1f)));
					corners.Add(reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new Vector3(1.2f * -1f, 0f, 6.1f)));
					corners.Add(reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new Vector3(1.2f * -1f, 0f, 6.1f * -1f)));
					corners.Add(reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new Vector3(1.2f, 0f, 6.1f * -1f)));
					corners.Add(reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new Vector3(1.2f, 2.6f, 6.1f)));
					corners.Add(reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new Vector3(1.2f * -1f, 2.6f, 6.1f)));
					corners.Add(reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new Vector3(1.2f * -1f, 2.6f, 6.1f * -1f)));
					corners.Add(reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new Vector3(1.2f, 2.6f, 6.1f * -1f)));
					// Min and max start from the first corner, then the loop widens them to the
					// screen-space bounding box.
					minX = (float)RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(corners[0], "x"));
					minY = (float)RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(corners[0], "y"));
					maxX = (float)RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(corners[0], "x"));
					maxY = (float)RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(corners[0], "y"));
					IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(corners);
					while (enumerator.MoveNext())
					{
						object corner = enumerator.Current;
						// Late-bound comparisons: minX greater than corner.x means the corner lies
						// further left and becomes the new minimum.
						if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", minX, RuntimeServices.GetProperty(corner, "x"))))
						{
							minX = (float)RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(corner, "x"));
							UnityScript.Lang.UnityRuntimeServices.Update(enumerator, corner);
						}
						if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", minY, RuntimeServices.GetProperty(corner, "y"))))
						{
							minY = (float)RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(corner, "y"));
							UnityScript.Lang.UnityRuntimeServices.Update(enumerator, corner);
						}
						if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", maxX, RuntimeServices.GetProperty(corner, "x"))))
						{
							maxX = (float)RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(corner, "x"));
							UnityScript.Lang.UnityRuntimeServices.Update(enumerator, corner);
						}
						if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", maxY, RuntimeServices.GetProperty(corner, "y"))))
						{
							maxY = (float)RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(corner, "y"));
							UnityScript.Lang.UnityRuntimeServices.Update(enumerator, corner);
						}
					}
					// After flipping, the higher screen point maxY becomes the smaller GUI y, so
					// the upper brackets use maxY; on a 768-high screen maxY 500 becomes 268 and
					// minY 300 becomes 468.
					maxY = (float)Screen.height - maxY;
					minY = (float)Screen.height - minY;
					GUI.DrawTexture(new Rect(minX - 16f, minY - 16f, 32f, 32f), llcTexture);
					GUI.DrawTexture(new Rect(minX - 16f, maxY - 16f, 32f, 32f), ulcTexture);
					GUI.DrawTexture(new Rect(maxX - 16f, minY - 16f, 32f, 32f), lrcTexture);
					GUI.DrawTexture(new Rect(maxX - 16f, maxY - 16f, 32f, 32f), urcTexture);
				}
				else
				{
					// The target is in front but off screen, so x and y are pulled back inside so
					// the arrow stays visible; a point above the top edge gets y = 32.
					onScreen = false;
					if (y < 0)
					{
						y = 32;
					}
					if (y > Screen.height)
					{
						y = Screen.height - 32;
					}
					if (x < 0)
					{
						x = 0;
					}
					if (x > Screen.width)
					{
						x = Screen.width - 32;
					}
				}
				if (onScreen)
				{
					// The 32-pixel reticle is centred on the target point.
					GUI.DrawTexture(new Rect((float)(x - 16), (float)(y - 16), 32f, 32f), reticleTexture);
					return;
				}
				// Rotates around the centre of the 32-pixel arrow drawn at x, y so it points along
				// angle.
				GUIUtility.RotateAroundPivot(angle, new Vector2((float)(x + 16), (float)(y + 16)));
				GUI.DrawTexture(new Rect((float)x, (float)y, 32f, 32f), arrowTexture);
			}
		}

		public virtual void ManageLists()
		{
		}

		public virtual void Main()
		{
		}
	}
