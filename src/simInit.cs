/*
 * Reads a text configuration asset, splits it into named sections, and turns each section into a
 * parse-info object for ships, cranes, vehicles or yard container sets. Start then uses those
 * objects to instantiate the matching templates. Yard containers are stacked into the block grid
 * held by Globals. Ships receive their container loads in ship-local positions, and cranes, reach
 * stackers, tractors and straddles are registered both as camera drivables and with Globals. Order
 * matters: parsing finishes before any instancing, and cranes are placed before straddles because
 * each straddle looks up its crane by drivable slot. initfinished is set only after all of this is
 * done.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class SimInit: MonoBehaviour {
	/// <summary>
	/// Configuration text; ParseConfigFile reads it through its text property.
	/// </summary>
	public TextAsset myFile;
	/// <summary>
	/// The type numbers from the config are used directly as indexes into this array, with no
	/// offset.
	/// </summary>
	public Transform[] contTemplate;
	public Transform ship1Template;
	public Transform reachStackerTemplate;
	public Transform tractorTemplate;
	public Transform chassisTemplate;
	public Transform straddleTemplate;
	public Transform craneTemplate;
	public GameObject globCamControlGO;
	
	public bool initfinished = false;

	/// <summary>
	/// Copies the tokens with nonzero length into a new array, keeping their order; for example
	/// {"a","","b"} becomes ["a","b"].
	/// </summary>
	public UnityScript.Lang.Array ClearEmpties(string[] tokens) {
		UnityScript.Lang.Array retVal = new UnityScript.Lang.Array();
		for(int i=0; i<tokens.Length; i++) {
			if (tokens[i].Length>0) retVal.Add(tokens[i]);
		}
		return retVal;
	}

	/// <summary>
	/// item selects the target array: 0 for rows, 1 for columns, 2 for heights and 3 for types; any
	/// other value changes nothing. A negative num2 means a single value. Otherwise the range is
	/// inclusive, so num1=3 and num2=6 give len 4 and the values {3,4,5,6}.
	/// </summary>
	public void ShipAddContainerSpec(ShipContSpec ship, int item, int num1, int num2) {
		int len;
		if (num2<0) {
			len=1;
			num2=num1;
		} else
			len = 1+num2-num1;

		if (item==0) {
			ship.contRows = new int[len];
			for (int i=0; i<len; ++i) ship.contRows[i] = i+num1;
		} else if (item==1) {
			ship.contCols = new int[len];
			for (int j=0; j<len; ++j) ship.contCols[j] = j+num1;
		} else if (item==2) {
			ship.contHei = new int[len];
			for (int k=0; k<len; ++k) ship.contHei[k] = k+num1;
		} else if (item==3) {
			ship.contTypes = new int[len];
			for (int m=0; m<len; ++m) ship.contTypes[m] = m+num1;
		} 
	}

	/// <summary>
	/// Returns 0 on success. It returns -1 for a Containers line without exactly one value or for a
	/// "..." that has no start number, -2 for a Position line without three values, and -3 for a
	/// Heading line without one value. Each ContainerSpec line adds one ShipContSpec, in file
	/// order.
	/// </summary>
	public int ParseShip(object name, object datalines, ShipParseInfo ship) {
		int i;
		int j;
		string[] toks;
		ShipContSpec t;
		IList lines = (IList)datalines;
		UnityScript.Lang.Array a = new UnityScript.Lang.Array();
		
		// Defaults are reset first, so a section without Position or Heading gets the origin and a
		// heading of -0.1.
		ship.initPos.x=ship.initPos.y=ship.initPos.z=0;
		ship.initHdg = 0.1f*-1;
		ship.contSpecs = new ShipContSpec[0];
		
		for(i=0; i<lines.Count; i++) {
			// The line is split on the space character only, so tabs stay inside tokens.
			toks = ((string)lines[i]).Split(new char[]{" "[0]}, StringSplitOptions.RemoveEmptyEntries);
			toks = (string[])ClearEmpties(toks).ToBuiltin(typeof(string));
			
			if ((toks.Length>0) && (toks[0] == "Containers")) {
				if (toks.Length!=2) 
					return -1;
				else
					ship.numContainers = int.Parse(toks[1]);
			}

			if ((toks.Length>0) && (toks[0] == "Position")) {
				if (toks.Length!=4)
					return -2;
				else {
					ship.initPos.x = (float)double.Parse(toks[1]);
					ship.initPos.y = (float)double.Parse(toks[2]);
					ship.initPos.z = (float)double.Parse(toks[3]);
				}
			}
			
			if ((toks.Length>0) && (toks[0] == "Heading")) {
				if (toks.Length!=2)
					return -3;
				else {
					ship.initHdg = (float)double.Parse(toks[1]);
				}
			}
			
			// Numbers and "a ... b" ranges fill rows, columns, heights and types in that order.
			// For example, "ContainerSpec 1 ... 3 2 5 0" gives rows {1,2,3}, columns {2}, heights
			// {5} and types {0}.
			if ((toks.Length>0) && (toks[0] == "ContainerSpec")) {
				int item;
				int num1;
				int num2;
				bool dash;
				t = new ShipContSpec();
				item=0;
				num1=-1;
				num2=-1;
				dash=false;
				
				for (j=1; j<toks.Length; ++j) {
					if (toks[j]=="...") {
						if (num1<0) {
							print("Error1");
							return -1;
						}
						dash=true;
					} else if (dash) {
						num2 = int.Parse(toks[j]);
						ShipAddContainerSpec(t,item,num1,num2);
						item++;
						num1=-1;
						num2=-1;
						dash=false;
					} else if (num1<0) {
						num1 = int.Parse(toks[j]);
					} else {
						ShipAddContainerSpec(t,item,num1,num1);
						item++;
						num1 = int.Parse(toks[j]);
					}
				}
				// Stores a trailing single number that no later token has flushed.
				if (num1>-1) ShipAddContainerSpec(t,item,num1,num1);
				a.Push(t);
			}
		}
		
		
		ship.contSpecs = new ShipContSpec[a.length];
		for (i=0; i<a.length; ++i) ship.contSpecs[i] = (ShipContSpec)a[i];
		
		return 0;
	}
	
	/// <summary>
	/// Reads only Position and Heading lines and ignores every other keyword. The return codes
	/// match those of ParseShip: -2 for Position and -3 for Heading.
	/// </summary>
	public int ParseVehicle(object name, object datalines, VehicleParseInfo veh) {
		int i;
		string[] toks;
		IList lines = (IList)datalines;
		
		veh.initPos.x=veh.initPos.y=veh.initPos.z=0;
		veh.initHdg = 0.1f*-1;
		
		
		for(i=0; i<lines.Count; i++) {
			toks = ((string)lines[i]).Split(new char[]{" "[0]}, StringSplitOptions.RemoveEmptyEntries);
			toks = (string[])ClearEmpties(toks).ToBuiltin(typeof(string));
			
			if ((toks.Length>0) && (toks[0] == "Position")) {
				if (toks.Length!=4)
					return -2;
				else {
					veh.initPos.x = (float)double.Parse(toks[1]);
					veh.initPos.y = (float)double.Parse(toks[2]);
					veh.initPos.z = (float)double.Parse(toks[3]);
				}
			}
			
			if ((toks.Length>0) && (toks[0] == "Heading")) {
				if (toks.Length!=2)
					return -3;
				else {
					veh.initHdg = (float)double.Parse(toks[1]);
				}
			}
		}
		
		
		return 0;
	}
	
	/// <summary>
	/// Position gives only z, clamped to 410..820, so "Position 300" gives z=410. x and y are fixed
	/// whenever a Position line is present. A Model line, or a Position line with the wrong token
	/// count, returns -2.
	/// </summary>
	public int ParseCrane(object name, object datalines, CraneParseInfo crane) {
		int i;
		IList lines = (IList)datalines;
		
		crane.name = (string)name;
		
		for(i=0; i<lines.Count; i++) {
			string[] toks = ((string)lines[i]).Split(new char[]{" "[0]}, StringSplitOptions.RemoveEmptyEntries);
			toks = (string[])ClearEmpties(toks).ToBuiltin(typeof(string));
			
			if ((toks.Length>0) && (toks[0] == "Position")) {
				if (toks.Length!=2)
					return -2;
				else {
					crane.initPos.z = (float)double.Parse(toks[1]);
					if (crane.initPos.z<410) crane.initPos.z = 410;
					if (crane.initPos.z>820) crane.initPos.z = 820;
				}
				crane.initPos.x = 112.7f;
				crane.initPos.y = 32;
			}

			if ((toks.Length>0) && (toks[0] == "Model")) {
				if (toks.Length!=2)
					return -2;
				else {
					crane.model = int.Parse(toks[1]);
				}
			}			
		}
		
		
		return 0;
	}
	
	/// <summary>
	/// Removes spaces and tabs. Because retVal starts as null, an empty word or one made only of
	/// blanks returns null.
	/// </summary>
	public string NoSpaces(string word) {
		int i;
		string retVal = null;
		for (i=0; i<word.Length; ++i) {
			if ((word[i] != " "[0]) && (word[i] != "\t"[0]))
				retVal +=word[i];
		}
		return retVal;
	}
	
	/// <summary>
	/// Skips tokens[0], the keyword. Non-numeric tokens are skipped silently. After "...", the next
	/// number extends the list from the last pushed value plus one, so "Row 1 ... 4 7" pushes 1, 2,
	/// 3, 4 and 7. If the end value is not above the last value, the loop adds nothing.
	/// </summary>
	private void ParseNumRange(string[] tokens, UnityScript.Lang.Array numbers) {
		int i;
		int j;
		int num;
		bool flag=false;
		for(i=1; i<tokens.Length; i++) {
			if (tokens[i].Length>0) {
				string t = NoSpaces(tokens[i]);
				if (t != "...") {
					try {
						num = int.Parse(t);
					} catch (Exception) {
						continue;
					}
					if (flag == true) {
						int lastNum = (int)numbers[numbers.length-1];
						for (j=(lastNum+1); j<=num; ++j)
							numbers.Push(j);
						flag = false;
					} else {
						numbers.Push(num);
					}
				} else
					flag=true;
			}
		}
	}
	
	/// <summary>
	/// Each Block, Row, Col or Type line replaces its whole array, so the last such line wins. The
	/// shared list a is cleared after each use. Reading stops at the first End line, and the method
	/// returns 0 in every path.
	/// </summary>
	public int ParseContainers(object name, object datalines, ContParseInfo cont) {
		int i;
		int j;
		string[] toks;
		string str=null;
		IList lines = (IList)datalines;
		UnityScript.Lang.Array a = new UnityScript.Lang.Array();
		
		for(i=0; i<lines.Count; i++) {
			toks = ((string)lines[i]).Split(new char[]{" "[0]}, StringSplitOptions.RemoveEmptyEntries);
			
			
			toks = (string[])ClearEmpties(toks).ToBuiltin(typeof(string));

			if (toks.Length>0) {
				str = NoSpaces(toks[0]);
				if (str == "End") return 0;
				
				if (str == "Block") {
					ParseNumRange(toks,a);
					
					cont.blocks =  new int[a.length];
					for (j=0; j<a.length; ++j) cont.blocks[j] = (int)a[j];
					a.Clear();
	
				} else if (str == "Row") {
					ParseNumRange(toks,a);
					
					cont.rows =  new int[a.length];
					for (j=0; j<a.length; ++j) cont.rows[j] = (int)a[j];
					a.Clear();
				} else if (str == "Col") {
					ParseNumRange(toks,a);
					
					cont.cols =  new int[a.length];
					for (j=0; j<a.length; ++j) cont.cols[j] = (int)a[j];
					a.Clear();
				} else if (str == "Type") {
					ParseNumRange(toks,a);
					
					cont.types =  new int[a.length];
					for (j=0; j<a.length; ++j) cont.types[j] = (int)a[j];
					a.Clear();
				}
				
			}
		}
	
		return 0;
	}
	
	
	
	
	
	/// <summary>
	/// A header is a line whose first space-separated token names a section kind, with a second
	/// token as the section name. The method returns -1 if a header is the last line or has no
	/// name, and 0 otherwise. Parse errors inside a section are only logged.
	/// </summary>
	public int ParseConfigFile(UnityScript.Lang.Array cranes, UnityScript.Lang.Array ships, UnityScript.Lang.Array reachStackers, UnityScript.Lang.Array tractors, UnityScript.Lang.Array chassis, UnityScript.Lang.Array straddles, UnityScript.Lang.Array conts) {
		int i, j;
		string lines;


		lines = myFile.text;

		string[] all_lines = lines.Split("\n"[0]);

		
		
		string[] new_toks;
		UnityScript.Lang.Array sec_lines = new UnityScript.Lang.Array();
		string obj_type;
		string sec_name;
		int found_end;
		
		for(i=0; i<all_lines.Length; i++) {
			// The split does not remove empty entries, so a line with a leading space has an empty
			// first token and is never treated as a header.
			new_toks = all_lines[i].Split(" "[0]);
			
			if ((new_toks.Length>0) && 
				((new_toks[0]=="Ship")  ||
				(new_toks[0]=="ReachStacker") ||
				(new_toks[0]=="PortTractor") ||
				(new_toks[0]=="Chassis") ||
				(new_toks[0]=="Straddle") ||
				(new_toks[0]=="Containers") ||
				(new_toks[0]=="Crane"))) {
				// The header line itself is not part of the section; collection starts on the next
				// line.
				i++;
				if (i>=all_lines.Length) return -1;
				
				if (new_toks.Length<2) return -1;
				obj_type = new_toks[0];
				sec_name = new_toks[1];
				
				found_end=0;
				// Lines are collected up to and including the End line, or up to the end of the
				// file.
				while(found_end==0) {
					sec_lines.Push(all_lines[i]);
					
					// A section ends on a line that starts with "End"; the End line is still
					// pushed into the section.
					if ((all_lines[i].Length>=3) && (all_lines[i].Substring(0,3)=="End")) found_end=1;
					i++;
					if (i>=all_lines.Length) found_end = 1;
				}
				// The loop leaves i one past the End line, so this step back lets the outer i++
				// resume right after End.
				i--;
				
				if (obj_type == "Containers") {
					ContParseInfo ci = new ContParseInfo();
					
					j = ParseContainers(sec_name,sec_lines,ci);
					// The partly filled object is still added even when parsing failed.
					if (j<0) Debug.Log("Container parse failed for " +sec_name + " code=" + j);
					conts.Add(ci);
				} else if (obj_type == "Crane") {
					CraneParseInfo cri = new CraneParseInfo();
					
					j = ParseCrane(sec_name,sec_lines,cri);
					
					if (j<0) Debug.Log("Crane parse failed for " + sec_name + " code=" + j);
					
					cranes.Add(cri);
					
				} else if (obj_type == "Ship") {
					ShipParseInfo si = new ShipParseInfo();
				
					j = ParseShip(sec_name,sec_lines,si);
				
					if (j<0) Debug.Log("Ship parsing failed for " + sec_name + " code=" + j);
					ships.Add(si);
				
				} else if (obj_type == "ReachStacker") {
					VehicleParseInfo vi = new VehicleParseInfo();

					j = ParseVehicle(sec_name,sec_lines,vi);
					
					if (j<0) Debug.Log("Reach stacker parsing failed for " + sec_name + " code=" + j );
					reachStackers.Add(vi);
				
				} else if (obj_type == "PortTractor") {
					VehicleParseInfo vi2 = new VehicleParseInfo();
					
					j = ParseVehicle(sec_name,sec_lines,vi2);
					
					if (j<0) Debug.Log("Tractor parsing failed for " + sec_name + " code=" + j );
					tractors.Add(vi2);
					
				} else if (obj_type == "Straddle") {
					VehicleParseInfo vi4 = new VehicleParseInfo();
					
					j = ParseVehicle(sec_name,sec_lines,vi4);
					
					if (j<0) print ("Parse error in straddle carrier");
					straddles.Add(vi4);
				
				} else if (obj_type == "Chassis") {
					VehicleParseInfo vi3 = new VehicleParseInfo();
					
					j = ParseVehicle(sec_name,sec_lines,vi3);
					
					if (j<0) Debug.Log("Chassis parsing failed for " + sec_name + " code=" + j);
					chassis.Add(vi3);
				}
				// sec_lines is reused for every section, so it must be emptied before the next
				// header.
				sec_lines.Clear();
			}
		}
		
		return 0;
	}
	
	
	public void Start() {
		UnityScript.Lang.Array cranes = new UnityScript.Lang.Array();
		UnityScript.Lang.Array ships = new UnityScript.Lang.Array();
		UnityScript.Lang.Array reachStackers = new UnityScript.Lang.Array();
		UnityScript.Lang.Array tractors = new UnityScript.Lang.Array();
		UnityScript.Lang.Array chassis = new UnityScript.Lang.Array();
		UnityScript.Lang.Array straddles = new UnityScript.Lang.Array();
		UnityScript.Lang.Array conts = new UnityScript.Lang.Array();
		
		Quaternion myQuaternion;
		// Globals is found in the scene here. Later calls instead use GetComponent<Globals>() on
		// this GameObject.
		Globals g = (Globals)FindObjectOfType(typeof(Globals));
		
		g.g_Cont = new UnityScript.Lang.Array();
		// Ten blocks are created with indexes 0..9. Config block numbers are 1-based, so valid
		// block numbers are 1..10.
		for (int bb=0; bb<10; ++bb) {
			ContBlock cb = new ContBlock(bb);
			g.g_Cont.Add(cb);
		}
		
		ParseConfigFile(cranes,ships,reachStackers,tractors,chassis,straddles,conts);


		Vector3 transPos;
		int i;
		int j;
		int k;
		int l;
		Transform a;
		int myNum;
		int index;
		
		
		// The array gets one slot per crane, reach stacker, tractor and straddle, plus one.
		// Chassis are not counted because they are never registered as drivables.
		globCamControlGO.GetComponent<GlobalCameraControl>().Drivables = new Transform[reachStackers.length + tractors.length + straddles.length + cranes.length + 1];

		int driveNum = 0;
		
		print("Have " + reachStackers.length + " reach stackers " + tractors.length + "  tractors " + conts.length + " container sets ");
		print("Have " + cranes.length + " cranes");
		
		// Every yard container is parented under this object.
		GameObject cabNull = new GameObject();
		cabNull.name = "LiveContainers";
		
		
		for(i=0; i<conts.length; i++) {
			ContParseInfo cont = (ContParseInfo)conts[i];
			myQuaternion = Quaternion.Euler(0,90,0);
			for(k=0; k<cont.blocks.Length; k++) {
				for(j=0; j<cont.rows.Length; j++) {
					for(l=0; l<cont.cols.Length; l++) {
						// The 1-based config numbers are turned into 0-based indexes into the
						// block grid. CalcContainerPosition still receives the 1-based values.
						int useBlock = cont.blocks[k]-1;
						int useRow = cont.rows[j]-1;
						int useCol = cont.cols[l]-1;
						// Truncating Random.value*3+1 gives a stack of 1 to 3 containers, or 4
						// when Random.value is exactly 1.
						int amt = (int)(UnityEngine.Random.value*3 + 1);
						for (int cnti=0; cnti<amt; ++cnti) {
						ContBlock block = (ContBlock)g.g_Cont[useBlock];
						// The cell count grows first, so myNum is the level of the new container:
						// 1 for the first one in a cell.
						block.rows[useRow].cols[useCol] = block.rows[useRow].cols[useCol] + 1;	
						myNum = block.rows[useRow].cols[useCol];
						transPos = g.CalcContainerPosition(cont.blocks[k],cont.rows[j],cont.cols[l],myNum);
						myQuaternion = g.CalcContainerOrientation(cont.blocks[k],cont.rows[j],cont.cols[l]);
						
						float aaa=UnityEngine.Random.value;
						// With one type listed, that value is used as a template index. With
						// several, a listed type is picked at a random position.
						if (cont.types.Length==1) index =cont.types[0];
						else index = cont.types[(int)(aaa * cont.types.Length) % cont.types.Length];
						a = (Transform)Instantiate(contTemplate[index],transPos,myQuaternion);
										
						a.parent = cabNull.transform;
						}
					}
				}
			}
		}
		
		
		for(i=0; i<ships.length; i++) {
			ShipParseInfo ship = (ShipParseInfo)ships[i];
			// The heading is in degrees, and 0.017453292 converts it to radians. A forward vector
			// of (cos h, 0, sin h) faces +x at h=0 and +z at h=90.
			myQuaternion = Quaternion.LookRotation(new Vector3(Mathf.Cos(0.017453292f*ship.initHdg),0,Mathf.Sin(0.017453292f*ship.initHdg)));
	
			Transform obj = (Transform)Instantiate(ship1Template,new Vector3(ship.initPos.x,ship.initPos.y,ship.initPos.z),myQuaternion);
			
			string mName = "Ship" + (i+1);
			obj.name = mName;
			
			// FillContainer returns ship-local positions, which TransformPoint below turns into
			// world positions.
			FillContainer fillCont = (FillContainer)obj.GetComponent(typeof(FillContainer));
			
			for (int n=0; n<ship.contSpecs.Length; ++n) {
				ShipContSpec spec = ship.contSpecs[n];
				// Ship containers use identity rotation and are not parented to the ship.
				myQuaternion = Quaternion.Euler(0,0,0);
				for (j=0; j<spec.contRows.Length; ++j) {
					for (k=0; k<spec.contCols.Length; ++k) {
						int myRow = spec.contRows[j];
						int myCol = spec.contCols[k];
						
						for (l=0; l<spec.contHei.Length; ++l) {
							int lev = spec.contHei[l];
							transPos = fillCont.ContainerPosition(myRow,myCol,lev);
							transPos = obj.transform.TransformPoint(transPos);
							
							if (spec.contTypes.Length==1) index=spec.contTypes[0];
							else index = spec.contTypes[(int)(UnityEngine.Random.value*spec.contTypes.Length) % spec.contTypes.Length];
							
							a = (Transform)Instantiate(contTemplate[index],transPos,myQuaternion);
						}
					}
				}
			}
		}
	
		
		for(i=0; i<cranes.length; i++) {
			CraneParseInfo crane = (CraneParseInfo)cranes[i];
			a = null;
			myQuaternion = Quaternion.identity;
			a = (Transform)Instantiate(craneTemplate, new Vector3(crane.initPos.x,crane.initPos.y,crane.initPos.z),myQuaternion);
			
			a.name = crane.name;
			
			// The Model value is 1-based and is clamped to 0..4, so Model 7 selects 4 and Model 0
			// selects 0.
			int myModel = crane.model-1;
			
			if (myModel<0) myModel=0;
			if (myModel>4) myModel=4;
			a.GetComponent<CraneControl>().brandSelect = myModel;
			a.GetComponent<CraneControl>().mustLoad = true;
			// Cranes 0, 1 and 2 get load rows 1, 3 and 5.
			a.GetComponent<CraneControl>().loadRow = 1+i*2;
			// Cranes fill the first drivable slots, so slots 0 and 1 hold the first two cranes
			// when the config has that many.
			globCamControlGO.GetComponent<GlobalCameraControl>().Drivables[driveNum] = a;
			driveNum++;
			GetComponent<Globals>().addCrane(a);	// Tell the master that we have another crane pair.
		}
		

		for (i=0; i<reachStackers.length; ++i) {
			VehicleParseInfo veh = (VehicleParseInfo)reachStackers[i];
			myQuaternion = Quaternion.LookRotation(new Vector3(Mathf.Cos(0.017453292f*veh.initHdg),0,Mathf.Sin(0.017453292f*veh.initHdg)));
			a = null;
			a = (Transform)Instantiate(reachStackerTemplate, new Vector3(veh.initPos.x,veh.initPos.y,veh.initPos.z),myQuaternion);
			globCamControlGO.GetComponent<GlobalCameraControl>().Drivables[driveNum] = a;
			driveNum++;
			GetComponent<Globals>().addVehicle(a);	// Tell the master that we have another reach stacker.

		}
	
		for (i=0; i<tractors.length; ++i) {
			VehicleParseInfo veh = (VehicleParseInfo)tractors[i];
			myQuaternion = Quaternion.LookRotation(new Vector3(Mathf.Cos(0.017453292f*veh.initHdg),0,Mathf.Sin(0.017453292f*veh.initHdg)));
			a = null;
			a = (Transform)Instantiate(tractorTemplate, new Vector3(veh.initPos.x,veh.initPos.y,veh.initPos.z),myQuaternion);
			globCamControlGO.GetComponent<GlobalCameraControl>().Drivables[driveNum] = a;
			driveNum++;
			GetComponent<Globals>().addVehicle(a);	// Tell the master that we have another tractor.
		}

		// Chassis are only instantiated; they are not added to Drivables or to Globals.
		for (i=0; i<chassis.length; ++i) {
			VehicleParseInfo veh = (VehicleParseInfo)chassis[i];
			myQuaternion = Quaternion.LookRotation(new Vector3(Mathf.Cos(0.017453292f*veh.initHdg),0,Mathf.Sin(0.017453292f*veh.initHdg)));
			a = (Transform)Instantiate(chassisTemplate, new Vector3(veh.initPos.x,veh.initPos.y,veh.initPos.z),myQuaternion);
		}

		for (i=0; i<straddles.length; ++i) {
			VehicleParseInfo veh = (VehicleParseInfo)straddles[i];
			myQuaternion = Quaternion.LookRotation(new Vector3(Mathf.Cos(0.017453292f*veh.initHdg),0,Mathf.Sin(0.017453292f*veh.initHdg)));
			a = null;
			a = (Transform)Instantiate(straddleTemplate, new Vector3(veh.initPos.x,veh.initPos.y,veh.initPos.z),myQuaternion);
			globCamControlGO.GetComponent<GlobalCameraControl>().Drivables[driveNum] = a;
			// Straddles alternate between the first two cranes by index: even ones go to
			// Drivables[0] as CraneA, odd ones to Drivables[1] as CraneB. With only one crane
			// placed before this loop, every straddle goes to it.
			if ( i%2 == 0 || cranes.length < 2) {
					a.GetComponent<StraddleAI>().myCrane = "CraneA";
					a.GetComponent<StraddleAI>().theCrane = globCamControlGO.GetComponent<GlobalCameraControl>().Drivables[0];
			} else {
					a.GetComponent<StraddleAI>().myCrane = "CraneB";		// Tell the straddle which crane is attached here.
					a.GetComponent<StraddleAI>().theCrane = globCamControlGO.GetComponent<GlobalCameraControl>().Drivables[1];
			}
			
			driveNum++;
			GetComponent<Globals>().addVehicle(a);	// Tell the master that we have another straddle carrier.
			// Straddles get their Globals reference after being registered with addVehicle.
			a.GetComponent<StraddleAI>().SetGlobals(GetComponent<Globals>());
		}

		// Once every placement is done, initfinished is raised to mark that setup is complete.
		driveNum=-1;
		initfinished=true;
		
	}
	

	public void Main () {
	}
}
