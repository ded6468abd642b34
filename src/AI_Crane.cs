/*
 * Drives a crane without a player, moving containers between the ground and one row of a ship.
 * Start builds a job for the control script's row, splits it into one-container tasks and starts
 * CraneSM. CraneSM slides the whole crane to the task's row, then runs either the loading or the
 * unloading state machine and waits for it to set the task's done flag. Every tick a state machine
 * calls ImplementSubtask, which writes cart and hook speed commands toward the targets held in one
 * CraneSubTask. Raycast helpers find ground containers, free ground slots and stack heights, and
 * detect vehicles under the crane, which pause the work.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Reads hook, cart and crane transforms from a CraneControl on the same GameObject and writes
/// speed commands into its controls. The per-task coroutines share curState, so CraneSM starts the
/// next task only after the previous one reports done.
/// </summary>
[System.Serializable]
public class AI_Crane : MonoBehaviour {
    /// <summary>
    /// Assigned in Start with GetComponent. Every other method reads through it, so nothing works
    /// until Start has run.
    /// </summary>
    public CraneControl controlScript;
    public CraneJob theJob;
    public CraneTask[] theTasks;
    public int currTask;
    /// <summary>
    /// Written by whichever state machine is running. IsClear reads it, and each state machine
    /// resets it when it starts.
    /// </summary>
    public CraneOpStates curState;
    
    /// <summary>
    /// Casts four downward rays from fixed crane-local x offsets (8.5, 2.3, -3.5, -9.8) at height
    /// 20. It keeps the hit named "Container..." whose x is nearest the cart. For example, with the
    /// cart at x=5 and containers hit at x=7 and x=1, the distances are 2 and 4, so it returns the
    /// container at 7.
    /// </summary>
    public Transform FindClosestContainerOnGround() {
        System.Object rp = null;
        int castHeight = 20;
        RaycastHit rch = new RaycastHit();
        // Despite the name, this holds an absolute x distance, not a square. The large start value
        // means "nothing found", and the test against 999 at the end relies on it.
        float minDistSq = 99999.9f;
        Transform bestRC = null;

        // Measures from the cart's x, not the hook's, so the choice follows the trolley even while
        // the hook swings.
        float hookX = controlScript.wholeCart.position.x;
        rp = new Vector3(8.5f, (float)castHeight, 0);
        // The ray stops 0.3 short of the full 20-unit drop, so only objects standing above that
        // level count. A hit whose name does not start with "Container" is ignored.
        if (Physics.Raycast (controlScript.theCrane.TransformPoint ((Vector3)rp), -Vector3.up, out rch, castHeight - 0.3f) && rch.transform.name.StartsWith ("Container")) {
            if (Mathf.Abs (hookX - rch.transform.position.x) < minDistSq) {
                minDistSq = Mathf.Abs (hookX - rch.transform.position.x);
                bestRC = rch.transform;
            }
        }
        rp = new Vector3(2.3f, (float)20, 0);
        if (Physics.Raycast (controlScript.theCrane.TransformPoint ((Vector3)rp), -Vector3.up, out rch, castHeight - 0.3f) && rch.transform.name.StartsWith ("Container")) {
            if (Mathf.Abs (hookX - rch.transform.position.x) < minDistSq) {
                minDistSq = Mathf.Abs (hookX - rch.transform.position.x);
                bestRC = rch.transform;
            }
        }
        rp = new Vector3(3.5f * -1, (float)20, 0);
        if (Physics.Raycast (controlScript.theCrane.TransformPoint ((Vector3)rp), -Vector3.up, out rch, castHeight - 0.3f) && rch.transform.name.StartsWith ("Container")) {
            if (Mathf.Abs (hookX - rch.transform.position.x) < minDistSq) {
                minDistSq = Mathf.Abs (hookX - rch.transform.position.x);
                bestRC = rch.transform;
            }
        }
        rp = new Vector3(9.8f * -1, (float)20, 0);
        if (Physics.Raycast (controlScript.theCrane.TransformPoint ((Vector3)rp), -Vector3.up, out rch, castHeight - 0.3f) && rch.transform.name.StartsWith ("Container")) {
            if (Mathf.Abs (hookX - rch.transform.position.x) < minDistSq) {
                minDistSq = Mathf.Abs (hookX - rch.transform.position.x);
                bestRC = rch.transform;
            }
        }

        // Only the untouched sentinel exceeds 999, so null means none of the four rays hit a
        // container.
        if (minDistSq > 999) return null;
        return bestRC;
    }
    
    /// <summary>
    /// Returns true only in Load_FindCont, Load_LowerOntoShip and Load_RaiseAfterDropping. Every
    /// other state, including all unload states and WaitForNoVehicles, gives false.
    /// </summary>
    public bool IsClear() {
        bool rv = false;

        switch (curState) {
        case CraneOpStates.Load_FindCont: rv = true; break;
        case CraneOpStates.Load_LowerOntoShip: rv = true; break;
        case CraneOpStates.Load_RaiseAfterDropping: rv = true; break;
        default: rv = false; break;
        }
        return rv;
    }
    
    /// <summary>
    /// Sweeps a grid of downward rays from crane-local height 13.6 over x from -12 to 12 and z from
    /// -8 to 7. It returns true as soon as any ray hits a collider outside the excluded layers.
    /// </summary>
    public bool CheckForVehicles() {
        Vector3 point = new Vector3(0, 0, 0);
        RaycastHit rch = new RaycastHit();
        float dy;
        float worldMinX = -12 * 1;
        float worldMaxX = 12;
        float worldMinZ = -8 * 1;
        float worldMaxZ = 7;
        int layers = (1 << 8) | (1 << 9) | (1 << 10);
        // After inverting, the mask keeps every layer except 8, 9 and 10, so those layers never
        // count as a vehicle.
        layers = ~layers;
        dy = 6;
        point.y = 13.6f;
        point.x = worldMinX;
        while (point.x <= worldMaxX) {
            point.z = worldMinZ;
            while (point.z <= worldMaxZ) {
                // The ray has no length limit, so any non-excluded collider anywhere below a grid
                // point counts.
                if (Physics.Raycast (controlScript.theCrane.TransformPoint (point), -Vector3.up, out rch, float.PositiveInfinity, layers)) {
                    // Found something straight below
                    return true; 
                }
                // The z step is 15/6 = 2.5, giving rows at -8, -5.5, -3, -0.5, 2, 4.5 and 7.
                point.z += (worldMaxZ - worldMinZ) / dy;
            }
            // The x step is 24/10 = 2.4, so the grid has roughly 11 columns. With 7 rows, that is
            // up to about 77 rays when nothing is found.
            point.x += (worldMaxX - worldMinX) / (dy + 4);
        }
        return false; // didn't see anything
    }
    
    /// <summary>
    /// Looks for a ground slot that a downward ray on layer 9 misses. It tests the same four
    /// crane-local offsets as FindClosestContainerOnGround, in the fixed order -9.8, -3.5, 2.3,
    /// 8.5. It returns the world x of the first miss, or -999 when all four hit.
    /// </summary>
    public float FindClosestEmptyRow() {
        System.Object rp = null;
        int castHeight = 20;
        RaycastHit rch = new RaycastHit();
        int shipLayer = 1 << 9;

        // rp is overwritten before each cast, so every else branch returns the x of the point that
        // just missed, not an earlier one.
        rp = controlScript.theCrane.TransformPoint(new Vector3(9.8f * -1, (float)castHeight, 0));
        if (Physics.Raycast ((Vector3)rp, -Vector3.up, out rch, float.PositiveInfinity, shipLayer)) {
            rp = controlScript.theCrane.TransformPoint(new Vector3(3.5f * -1, (float)castHeight, 0));
            if (Physics.Raycast ((Vector3)rp, -Vector3.up, out rch, float.PositiveInfinity, shipLayer)) {
                rp = controlScript.theCrane.TransformPoint(new Vector3(2.3f, (float)castHeight, 0));
                if (Physics.Raycast ((Vector3)rp, -Vector3.up, out rch, float.PositiveInfinity, shipLayer)) {
                    rp = controlScript.theCrane.TransformPoint(new Vector3(8.5f, (float)castHeight, 0));
                    // -999 means every slot is occupied. CraneUnloadSM tests for it with "> -998".
                    if (Physics.Raycast ((Vector3)rp, -Vector3.up, out rch, float.PositiveInfinity, shipLayer))
                        return -999;
                    else return ((Vector3)rp).x;
                }		
                else return ((Vector3)rp).x;
            }
            else return ((Vector3)rp).x;
        }
        else return ((Vector3)rp).x;	    
    }
    
    /// <summary>
    /// Runs one control step toward (sb.targX, sb.targY) with independent gain-scheduled
    /// proportional commands for the cart (x) and the hook (y). It returns true once the hook
    /// centre is inside a circle whose squared radius is distSq. Callers call it every tick until
    /// it returns true and then change the targets.
    /// </summary>
    public bool ImplementSubtask(CraneSubTask sb, float distSq, bool dbg) {
        // First X with +/- 5
        float hookX = controlScript.hookCenter.position.x;
        float hookY = controlScript.hookCenter.position.y;
        // Error is current minus target. The sign the cart needs is left to CraneControl's
        // interpretation of cartMovement.
        float err = hookX - sb.targX;
        float err2 = hookY - sb.targY;
        float vl;
        float K;
        float absErr;
        float lowGain;
        float highGain;
        float rampStart;
        float rampEnd;
        float deadBand;
        float maxCmd;
        deadBand = 0.013f;
        maxCmd = 5f;
        rampStart = 1.5f;
        rampEnd = 10f;
        float nearGain = 0.55f;
        // With maxCmd 5 and rampEnd 10, lowGain is 0.3 and highGain is 0.5. nearGain (0.55) is
        // higher than both, so the gain drops from 0.55 to 0.3 as the error grows past 1.5.
        lowGain = 0.6f * maxCmd / rampEnd;
        highGain = maxCmd / rampEnd;
        absErr = Mathf.Abs(err);
        // Gain bands for x: below 0.013 the gain is zero. Up to 1.5 it is 0.55. From 1.5 to 10 it
        // eases from 0.3 to 0.5 with SmoothStep. Above 10 it is 0.5. For example, err=4 gives
        // t≈0.294, SmoothStep≈0.209, K≈0.342 and a command of about 1.37.
        if (absErr < deadBand) {
            K = 0f;
        } else {
            if (absErr > rampStart) {
                if (absErr > rampEnd) {
                    K = highGain;
                } else {
                    K = Mathf.SmoothStep(lowGain, highGain, (absErr - rampStart) / (rampEnd - rampStart));
                }
            } else {
                K = nearGain;
            }
        }
        vl = err * K;
        // Any non-zero command smaller than 0.05 in size is raised to ±0.05. Inside the deadband
        // the command is exactly zero and is left alone.
        if (vl < 0f && vl > 0.05f * -1) vl = 0.05f * -1;
        if (vl > 0f && vl < 0.05f) vl = 0.05f;
        // The clamp caps the cart command at ±5. For example, err=20 gives 20×0.5=10, which is cut
        // to 5.
        controlScript.controls.cartMovement = Mathf.Clamp(vl, -maxCmd, maxCmd);
        // Now Y with +/- 1.8
        deadBand = 0.01f;
        maxCmd = 1.85f;
        rampEnd = 10f;
        rampStart = 1f;
        // For y with maxCmd 1.85, the gains are nearGain≈0.139 (up to 1 unit of error),
        // lowGain≈0.176 and highGain 0.185. Unlike x, there is no zero-gain band before these.
        nearGain = 0.75f * maxCmd / rampEnd;
        lowGain = 0.95f * maxCmd / rampEnd;
        highGain = maxCmd / rampEnd;
        absErr = Mathf.Abs(err2);
        if (absErr > rampStart) {
            if (absErr > rampEnd) {
                K = highGain;
            } else {
                K = Mathf.SmoothStep(lowGain, highGain, (absErr - rampStart) / (rampEnd - rampStart));
            }
        } else {
            K = nearGain;
        }
        vl = K * err2;
        // The y deadband is applied after the gain. Outside it, commands are floored
        // asymmetrically: downward to at least -0.4 and upward to at least 0.25. For example,
        // err2=-0.5 gives -0.069, which becomes -0.4.
        if (Mathf.Abs(err2) < deadBand) {
            vl = 0;
        } else {
            if (vl < 0f && vl > 0.4f * -1) vl = 0.4f * -1;
            if (vl > 0f && vl < 0.25f) vl = 0.25f;
        }
        // The hook may run 20% faster in the negative direction (-2.22) than the positive one
        // (1.85).
        controlScript.controls.hookMovement = Mathf.Clamp(vl, -maxCmd * 1.2f, maxCmd);
        if (dbg) {
            print ("*CurX = " + hookX + ", targX = " + sb.targX + ", err = " + err + ", cmd=" + controlScript.controls.cartMovement);
            print ("*CurY = " + hookY + ", targY = " + sb.targY + ", err = " + err2 + ", cmd=" + controlScript.controls.hookMovement);
        }
        
        // distSq is a squared radius. Passing 0.04f*0.04f accepts the hook within 0.04 units of
        // the target, while 2*2 accepts within 2.
        if (err * err + err2 * err2 < distSq) return true;
        return false;
    }
    
    /// <summary>
    /// Loading state machine for one task. It finds a container on the ground, picks it up, raises
    /// it, and plans a clear height over the ship row. Then it carries the container to x=90, moves
    /// over the target column, lowers and drops it, and returns to x=100. Each pass of the loop is
    /// one tick spaced by 0.1 s. It ends when the task's container count reaches zero.
    /// </summary>
    public IEnumerator CraneLoadSM (CraneTask task) {
        var rp = new Vector3 ();
        var destPos = new Vector3 ();

        var transformedDestPos = new Vector3 ();
        var componentIndex = -1f;
        var countDownTargety = -1f;
        var curBestElev = -1f;
        var dropHeight = 3f;
        int maxCont;
        RaycastHit rch = new RaycastHit ();
        // sb carries targets, planned final position, obstacle height and the state to resume
        // after a vehicle pause across every state of this coroutine.
        CraneSubTask sb = new CraneSubTask ();
        print ("CraneLoadUnload");
        Transform best = null;
        curState = CraneOpStates.Load_FindCont;
        while (true) {
            if (curState == CraneOpStates.Load_FindCont) {
                // The search runs before the vehicle check, so best is refreshed on each pass
                // through this state.
                best = FindClosestContainerOnGround ();
                if (CheckForVehicles ()) {
                    print ("Seeing vehicles"); 
                    controlScript.controls.cartMovement = 0;
                    controlScript.controls.hookMovement = 0;
                    curState = CraneOpStates.WaitForNoVehicles;
                    sb.lastStateBeforeWait = CraneOpStates.Load_FindCont;
                    yield return new WaitForSeconds (1.5f);
                    continue;
                }
                // With no container under the four rays, it stops both axes and retries every 1.5
                // s without leaving the state.
                if (best == null) {
                    controlScript.controls.cartMovement = 0;
                    controlScript.controls.hookMovement = 0;
                    yield return new WaitForSeconds (1.5f);
                    continue;
                } else {
                    print ("Best container is at: " + best.position);
                    curState = CraneOpStates.Load_PickCont;
                }
            } else if (curState == CraneOpStates.Load_PickCont) {
                if (CheckForVehicles ()) {
                    print ("Seeing vehicles"); 
                    controlScript.controls.cartMovement = 0;
                    controlScript.controls.hookMovement = 0;
                    curState = CraneOpStates.WaitForNoVehicles;
                    sb.lastStateBeforeWait = CraneOpStates.Load_PickCont;
                    yield return new WaitForSeconds (1.5f);
                    continue;
                }
                sb.targX = best.position.x;
                // Hook height of 2.5f will drop it right on the container
                // so subtract 0.1 for padding i.e. 2.4+cont height/2
                sb.targY = best.position.y + 2.4f;
                // Pickup is attempted only once the hook is within 0.04 units of the point above
                // the container.
                if (ImplementSubtask (sb, 0.04f * 0.04f, false)) {
                    controlScript.AttemptContainerPickup ();
                    // If pickup fails, the state stays Load_PickCont. The hook is still within
                    // tolerance, so the next tick tries the pickup again.
                    if (controlScript.CarriedContainer != null) {
                        yield return new WaitForSeconds (0.5f);
                        print ("Raising container");
                        curState = CraneOpStates.Load_RaiseAfterPickup;
                        sb.targY += 8;
                    } else {
                        print ("Pickup failed.  Now what ?");
                    }
                }
            } else if (curState == CraneOpStates.Load_RaiseAfterPickup) {
                if (CheckForVehicles ()) {
                    print ("Seeing vehicles"); 
                    controlScript.controls.cartMovement = 0;
                    controlScript.controls.hookMovement = 0;
                    curState = CraneOpStates.WaitForNoVehicles;
                    sb.lastStateBeforeWait = CraneOpStates.Load_RaiseAfterPickup;
                    yield return new WaitForSeconds (1.5f);
                    continue;
                }
                // After rising to within 2 units of 8 above the pickup point, it plans the route
                // from the target column to the end of the row.
                if (ImplementSubtask (sb, 2 * 2, false)) {
                    componentIndex = -1;
                    countDownTargety = -1;
                    // The obstacle height never starts below 41, so the carry height is at least
                    // 41.25.
                    sb.maxObstacleY = 41;
                    // Row 1 has 12 column slots and other rows 13, the same split used by the
                    // decomposers.
                    if (task.shipStack.row == 1)
                        maxCont = 12;
                    else
                        maxCont = 13;
                    var next = task.shipStack.col;
                    while (next <= maxCont) {
                        rp = task.shipScript.ContainerPosition (task.shipStack.row, next, 1);
                        destPos = task.ship.transform.TransformPoint (rp);
                        // Each column is probed with an unmasked ray from world height 50 down
                        // through the slot position.
                        transformedDestPos = new Vector3 (destPos.x, 50, destPos.z);
                        print ("Column " + next + ", casts from " + transformedDestPos);
                        if (Physics.Raycast (transformedDestPos, -Vector3.up, out rch)) {
                            curBestElev = rch.point.y + dropHeight;
                            // Because the ray starts at 50, 50 - distance equals the hit height.
                            // So maxObstacleY rises to any top surface above 41.
                            if (rch.point.y > sb.maxObstacleY)
                                sb.maxObstacleY = 50 - rch.distance;
                        } else {
                            print ("Nothing at destination point ???");
                            curBestElev = 60;
                        }
                        // The starting column is the destination. Its top surface becomes
                        // finalTargY, and its top plus 3 becomes the destination clearance.
                        if (next == task.shipStack.col) {
                            countDownTargety = curBestElev;
                            sb.finalTargX = destPos.x;
                            sb.finalTargY = curBestElev - dropHeight;
                        } else {
                            // Columns past the destination keep only the highest clearance. The
                            // targX written here is replaced by 90 below.
                            if (curBestElev > componentIndex) {
                                componentIndex = curBestElev;
                                sb.targX = destPos.x;
                            }
                        }
                        next = next + 1;
                    }
                    // The carry height is the largest of the clearance beyond the destination, the
                    // destination clearance and maxObstacleY, plus 0.25. For example, a
                    // destination top of 36 (clearance 39), a farther top of 38 (clearance 41) and
                    // the floor of 41 give 41.25.
                    if (componentIndex > countDownTargety) {
                        sb.targY = componentIndex;
                    } else {
                        sb.targY = countDownTargety;
                    }
                    // The 0.25 is based on swinging time while passing out of detection range
                    // The cart detect sphere is big enough so that it cleanly detects the metal column at 0.2
                    // so using 0.25f gives it a distance of 0.05
                    if (sb.maxObstacleY > sb.targY) sb.targY = sb.maxObstacleY;
                    sb.targY += 0.25f;
                    // The container is first carried to world x=90 at the planned height before
                    // crossing over the row.
                    sb.targX = 90;
                    print ("Safe elev before = " + componentIndex + ", at destination = " + countDownTargety);
                    print ("Targ X,Y: " + sb.targX + ", " + sb.targY);
                    print ("Moving to edge of ship");
                    curState = CraneOpStates.Load_MoveOntoShip;
                }
            } else if (curState == CraneOpStates.Load_MoveOntoShip) {
                if (CheckForVehicles ()) {
                    print ("Seeing vehicles"); 
                    controlScript.controls.cartMovement = 0;
                    controlScript.controls.hookMovement = 0;
                    curState = CraneOpStates.WaitForNoVehicles;
                    sb.lastStateBeforeWait = CraneOpStates.Load_MoveOntoShip;
                    yield return new WaitForSeconds (1.5f);
                    continue;
                }
                // The carry is accepted within 1 unit, but the height must also be within 0.05.
                // This way the hook crosses the stacks only at full clearance.
                if (ImplementSubtask (sb, 1, false)) {
                    if (Mathf.Abs (controlScript.hookCenter.position.y - sb.targY) < 0.05f) {
                        print ("Moving on top of target position");
                        rp = task.shipScript.ContainerPosition (task.shipStack.row, task.shipStack.col, 1);
                        sb.targX = task.ship.transform.TransformPoint (rp).x;
                        curState = CraneOpStates.Load_MoveOntopOfTarget;
                    }
                }
            } else if (curState == CraneOpStates.Load_MoveOntopOfTarget) {
                // This state and the lowering state do not check for vehicles, so a pause cannot
                // start while the load hangs over the ship.
                if (ImplementSubtask (sb, 0.05f * 0.05f, false)) {
                    sb.targX = sb.finalTargX;
                    sb.targY = sb.finalTargY + 2.41f; // Hook bottom is 2.45
                    print ("Lowering");
                    curState = CraneOpStates.Load_LowerOntoShip;
                }
            } else if (curState == CraneOpStates.Load_LowerOntoShip) {
                if (ImplementSubtask (sb, 0.05f * 0.05f, false)) {
                    // The container is released only after the hook is within 0.05 units of 2.41
                    // above the destination top surface.
                    controlScript.DropContainer ();
                    // Go this high so we don't hit the other cons behind it
                    sb.targY += 1.5f;
                    // The hook rises 1.5 above the drop height, or 1.5 above maxObstacleY if that
                    // is higher, before any horizontal move.
                    if (sb.maxObstacleY + 1.5f > sb.targY)
                        sb.targY = sb.maxObstacleY + 1.5f;
                    curState = CraneOpStates.Load_RaiseAfterDropping;
                }
            } else if (curState == CraneOpStates.Load_RaiseAfterDropping) {
                if (ImplementSubtask (sb, 0.5f * 0.5f, false)) {
                    // It heads back toward world x=100, the landward side used as home.
                    sb.targX = 100;
                    curState = CraneOpStates.Load_MoveBackToLand;
                }
            } else if (curState == CraneOpStates.Load_MoveBackToLand) {
                // Within 1 unit in x is enough to count as back, even if the hook height has not
                // settled.
                if ((ImplementSubtask (sb, 0.5f * 0.5f, false) || Mathf.Abs (controlScript.hookCenter.position.x - sb.targX) < 1)) {
                    // Each task from the decomposers has num 1, so one pass finishes the task.
                    // Larger counts loop back to finding another container.
                    task.shipStack.num--;
                    if (task.shipStack.num == 0) {
                        print ("DONE!");
                        task.done = true;
                        break;
                    }
                    print ("Finished move, num now = " + task.shipStack.num);
                    curState = CraneOpStates.Load_FindCont;
                }
            } else if (curState == CraneOpStates.WaitForNoVehicles) {
                // While anything is still seen, it rechecks every 1.5 s. When clear, it resumes
                // the state recorded in lastStateBeforeWait.
                if (CheckForVehicles ()) {
                    // Stay in us
                    yield return new WaitForSeconds (1.5f);
                    continue;
                } else {
                    print ("Clear");
                    curState = sb.lastStateBeforeWait;
                }
            }
            // The 0.1 s wait spaces the control ticks. Paths that already waited use continue and
            // skip it.
            yield return new WaitForSeconds (0.1f);
        }
    }

    /// <summary>
    /// Unloading state machine for one task. From home at (100, 50), it plans a clear height over
    /// the row and moves over the chosen column. It lowers onto that stack's top container and
    /// picks it up. It then carries it back past x=90 to a free ground slot found by
    /// FindClosestEmptyRow, lowers to a fixed ground height, drops it, and returns home. It ends
    /// when the task's count reaches zero.
    /// </summary>
    public IEnumerator CraneUnloadSM (CraneTask task) {
        var destPos = new Vector3 ();
        var rp = new Vector3 ();
        RaycastHit rch = new RaycastHit ();
        CraneSubTask sb = new CraneSubTask ();
        sb.targX = 100;
        sb.targY = 50;
        curState = CraneOpStates.Unload_HomePos;
        while (true) {
            // While the crane is not AI controlled, the machine idles every 0.5 s without changing
            // state or commands.
            if (!controlScript.isAIControlled) {
                yield return new WaitForSeconds (0.5f);
                continue;
            }
            if (curState == CraneOpStates.Unload_HomePos) {
                if (CheckForVehicles ()) {
                    print ("Seeing vehicles"); 
                    controlScript.controls.cartMovement = 0;
                    controlScript.controls.hookMovement = 0;
                    curState = CraneOpStates.WaitForNoVehicles;
                    sb.lastStateBeforeWait = CraneOpStates.Unload_HomePos;
                    yield return new WaitForSeconds (1.5f);
                    continue;
                }
                // The home position needs only a squared radius of 1.5, about 1.22 units, before
                // planning starts.
                if (ImplementSubtask (sb, 1.5f, false)) {
                    var componentIndex = -1f;
                    var countDownTargety = -1f;
                    var curBestElev = -1f;
                    // This clearance is much smaller than the loading machine's 3, because the
                    // hook travels empty over the stacks here.
                    var dropHeight = 0.2f;
                    int maxCont;
                    sb.maxObstacleY = 41;
                    if (task.shipStack.row == 1)
                        maxCont = 12;
                    else
                        maxCont = 13;
                    var next = task.shipStack.col;
                    while (next <= maxCont) {
                        rp = task.shipScript.ContainerPosition (task.shipStack.row, next, 1);
                        destPos = task.ship.transform.TransformPoint (rp);
                        var transformedDestPos = new Vector3 (destPos.x, 50, destPos.z);
                        if (Physics.Raycast (transformedDestPos, -Vector3.up, out rch)) {
                            print ("  Hit " + rch.transform.name.Substring (0, Mathf.Min (9, rch.transform.name.Length)) + ", elev=" + rch.point.y);
                            curBestElev = rch.point.y + dropHeight;
                            if (rch.point.y > sb.maxObstacleY)
                                sb.maxObstacleY = 50 - rch.distance;
                        } else {
                            print ("Nothing at destination point ???");
                            curBestElev = 60;
                        }
                        if (next == task.shipStack.col) {
                            countDownTargety = curBestElev;
                            sb.finalTargX = destPos.x;
                            // The destination height is the top surface the ray hit, so the hook
                            // is later lowered straight onto the top container.
                            sb.finalTargY = rch.point.y;
                        } else {
                            if (curBestElev > componentIndex) {
                                componentIndex = curBestElev;
                                sb.targX = destPos.x;
                            }
                        }
                        next = next + 1;
                    }
                    if (componentIndex > countDownTargety) {
                        sb.targY = componentIndex;
                    } else {
                        sb.targY = countDownTargety;
                    }
                    // The 0.25 is based on swinging time while passing out of detection range
                    // The cart detect sphere is big enough so that it cleanly detects the metal column at 0.2
                    // so using 0.25f gives it a distance of 0.05
                    if (sb.maxObstacleY > sb.targY) sb.targY = sb.maxObstacleY;
                    sb.targY += 0.25f;
                    sb.targX = 90;
                    curState = CraneOpStates.Unload_MoveOntoShip;
                }
            } else if (curState == CraneOpStates.Unload_MoveOntoShip) {
                if (ImplementSubtask (sb, 1, false)) {
                    if (Mathf.Abs (controlScript.hookCenter.position.y - sb.targY) < 0.05f) {
                        rp = task.shipScript.ContainerPosition (task.shipStack.row, task.shipStack.col, 1);
                        sb.targX = task.ship.transform.TransformPoint (rp).x;
                        curState = CraneOpStates.Unload_MoveOntopOfTarget;
                    }
                }
            } else if (curState == CraneOpStates.Unload_MoveOntopOfTarget) {
                if (ImplementSubtask (sb, 0.05f * 0.05f, false)) {
                    sb.targX = sb.finalTargX;
                    // The hook is sent down to the stored top-surface height with no offset,
                    // unlike the loading drop height.
                    sb.targY = sb.finalTargY;
                    print ("Lowering");
                    curState = CraneOpStates.Unload_LowerOntoShip;
                }
            } else if (curState == CraneOpStates.Unload_LowerOntoShip) {
                if (ImplementSubtask (sb, 0.1f * 0.1f, false)) {
                    // It stops both axes and waits 0.5 s so that motion decays before the pickup
                    // attempt.
                    controlScript.controls.cartMovement = 0;
                    controlScript.controls.hookMovement = 0;
                    yield return new WaitForSeconds (0.5f);
                    // Make sure we stopped horizontal motion and speed is decaying
                    controlScript.AttemptContainerPickup ();
                    if (controlScript.CarriedContainer != null) {
                        yield return new WaitForSeconds (0.7f);
                        // It lifts 2.9 above the pickup height, or to maxObstacleY+2.7 if the lift
                        // would not clear maxObstacleY+2.4. For example, a top at 38 gives 40.9,
                        // but maxObstacleY 41 raises this to 43.7.
                        sb.targY += 2.4f + 0.5f;
                        if (sb.maxObstacleY + 2.4f > sb.targY)
                            sb.targY = sb.maxObstacleY + 2.4f + 0.3f;
                        curState = CraneOpStates.Unload_RaiseAfterPickup;
                        print ("Raising container to " + sb.targY);
                    } else {
                        print ("Pickup failed.  Now what ?");
                    }
                }
            } else if (curState == CraneOpStates.Unload_RaiseAfterPickup) {
                if (ImplementSubtask (sb, 0.15f * 0.15f, false)) {
                    // The hook moves back to x=99 at the raised height.
                    sb.targX = 99;
                    curState = CraneOpStates.Unload_MoveBackToLand;
                }
            } else if (curState == CraneOpStates.Unload_MoveBackToLand) {
                if (CheckForVehicles ()) {
                    print ("Seeing vehicles"); 
                    controlScript.controls.cartMovement = 0;
                    controlScript.controls.hookMovement = 0;
                    curState = CraneOpStates.WaitForNoVehicles;
                    sb.lastStateBeforeWait = CraneOpStates.Unload_MoveBackToLand;
                    yield return new WaitForSeconds (1.5f);
                    continue;
                }
                // If the hook is still below target but already past x=90, it is clear of the
                // ship. The slot search then starts without waiting for the move to finish.
                bool goingFaster = (sb.targY > controlScript.hookCenter.position.y) && (controlScript.hookCenter.position.x > 90);
                if (ImplementSubtask (sb, 0.15f * 0.15f, false) || goingFaster) {
                    var retVal = FindClosestEmptyRow ();
                    // Any value above -998 is a real slot x. On -999 it waits 2 s, and the next
                    // tick keeps driving and searches again.
                    if (retVal > -998) {
                        curState = CraneOpStates.Unload_MoveOverEmptyRow;
                        sb.targX = retVal;
                        // The carry height over the slot is 32 + 4.8 + 0.15 = 36.95.
                        sb.targY = 32 + 2 * 2.4f + 0.15f;
                    } else {
                        yield return new WaitForSeconds (2);
                        print ("Waiting for empty row");
                    }
                }
            } else if (curState == CraneOpStates.Unload_MoveOverEmptyRow) {
                if (CheckForVehicles ()) {
                    print ("Seeing vehicles"); 
                    controlScript.controls.cartMovement = 0;
                    controlScript.controls.hookMovement = 0;
                    curState = CraneOpStates.WaitForNoVehicles;
                    sb.lastStateBeforeWait = CraneOpStates.Unload_MoveOverEmptyRow;
                    yield return new WaitForSeconds (1.5f);
                    continue;
                }
                if (ImplementSubtask (sb, 0.15f * 0.15f, false)) {
                    print ("Will lower to ground");
                    curState = CraneOpStates.Unload_LowerToGround;
                    // It lowers to 32 + 2.55 = 34.55, the hook height at which the container is
                    // released on the ground.
                    sb.targY = 32 + 2.55f;
                }
            } else if (curState == CraneOpStates.Unload_LowerToGround) {
                if (CheckForVehicles ()) {
                    print ("Seeing vehicles"); 
                    controlScript.controls.cartMovement = 0;
                    controlScript.controls.hookMovement = 0;
                    curState = CraneOpStates.WaitForNoVehicles;
                    sb.lastStateBeforeWait = CraneOpStates.Unload_LowerToGround;
                    yield return new WaitForSeconds (1.5f);
                    continue;
                }
                if (ImplementSubtask (sb, 0.1f * 0.1f, false)) {
                    controlScript.controls.cartMovement = 0;
                    controlScript.controls.hookMovement = 0;
                    // It stops both axes and waits 0.7 s so that the load settles before release.
                    // The following 0.5 s lets it separate.
                    yield return new WaitForSeconds (0.7f);
                    controlScript.DropContainer ();
                    yield return new WaitForSeconds (0.5f);
                    // It rises 1 unit to 35.55 before counting the move.
                    sb.targY += 1;
                    curState = CraneOpStates.Unload_RaiseAfterDropof;
                }
            } else if (curState == CraneOpStates.Unload_RaiseAfterDropof) {
                if (CheckForVehicles ()) {
                    print ("Seeing vehicles"); 
                    controlScript.controls.cartMovement = 0;
                    controlScript.controls.hookMovement = 0;
                    curState = CraneOpStates.WaitForNoVehicles;
                    sb.lastStateBeforeWait = CraneOpStates.Unload_RaiseAfterDropof;
                    yield return new WaitForSeconds (1.5f);
                    continue;
                }
                if (ImplementSubtask (sb, 0.15f * 0.15f, false)) {
                    // As in loading, each decomposed task has num 1, so a single container
                    // completes it.
                    task.shipStack.num--;
                    if (task.shipStack.num == 0) {
                        print ("DONE unloading");
                        task.done = true;
                        break;
                    }
                    print ("Finished move, going on to next");
                    // The next container starts from (100, 40) rather than the initial height of
                    // 50.
                    sb.targX = 100;
                    sb.targY = 40;
                    curState = CraneOpStates.Unload_HomePos;
                }
            } else if (curState == CraneOpStates.WaitForNoVehicles) {
                if (CheckForVehicles ()) {
                    // Stay in us
                    yield return new WaitForSeconds (1.5f);
                    continue;
                } else {
                    print ("Clear");
                    curState = sb.lastStateBeforeWait;
                }
            }
            yield return new WaitForSeconds (0.1f);
        }
    }

    /// <summary>
    /// Top-level coroutine. It waits for the fold to open, then handles each task in theTasks in
    /// order. For each one, it slides the whole crane until its z matches the task row, starts the
    /// load or unload state machine, and polls done once a second. Only one task runs at a time.
    /// After the last task, it zeroes the motion commands.
    /// </summary>
    public IEnumerator CraneSM () {
        controlScript.controls.foldDrive = 0.025f;
        // With foldDrive 0.025, it waits in 0.15 s steps until fold reaches 4.95.
        while (controlScript.controls.fold < 4.95f) {
            yield return new WaitForSeconds (0.15f);
        }
        for (int next = 0; next < theTasks.Length; next++) {
            print ("Top SM: working task " + next);
            // First get into the correct code position
            var xerr = 1f;
            var corx = 0f;
            // Although named x, the error is along world z. It compares the crane position with
            // the task row's column 1, tier 1 slot on the ship.
            while (Mathf.Abs (xerr) > 0.015f) {
                var wholeX = controlScript.theCrane.position.z;
                var fullContPos = theTasks [next].shipScript.ContainerPosition (theTasks [next].shipStack.row, 1, 1);
                var targetWholeX = theTasks [next].ship.transform.TransformPoint (fullContPos).z;
                xerr = (wholeX - targetWholeX);
                // Proportional gain of 0.45, opposite in sign to the error. For example, an error
                // of 2 gives -0.9.
                corx = xerr * -1 * 0.45f;
                // Commands smaller than 0.1 in size are raised to 0.2. For example, an error of
                // 0.1 gives -0.045, which is raised to -0.2.
                if (corx < 0 && corx > 0.1f * -1) corx = 0.2f * -1;
                if (corx > 0 && corx < 0.1f) corx = 0.2f;
                // The shift command is limited to ±2.5, and it is zeroed in the same tick the
                // error drops under 0.015.
                controlScript.controls.shift = Mathf.Clamp (corx, (0.5f * 5) * -1, 2.5f);
                if (Mathf.Abs (xerr) < 0.015f)
                    controlScript.controls.shift = 0;
                yield return new WaitForSeconds (0.15f);
            }
            // OK, it's in position ... start the subphase loading sequence
            if (theTasks [next].loading) {
                print ("Top SM: done shifting, switching to load");
                // The state machine runs as its own coroutine. This loop only watches the task's
                // done flag.
                StartCoroutine_Auto (CraneLoadSM (theTasks [next]));
            } else {
                print ("Top SM: done shifting, switching to unload");
                StartCoroutine_Auto (CraneUnloadSM (theTasks [next]));
            }
            while (theTasks [next].done == false) {
                yield return new WaitForSeconds (1);
            }
        }
        // And we're done
        controlScript.controls.shift = 0;
        controlScript.controls.cartMovement = 0;
        controlScript.controls.hookMovement = 0;
        controlScript.controls.hookShift = 0;
        // Before ending, cart, hook, shift and hookShift commands are all set to zero, so the
        // crane holds still. foldDrive is left as set.
        yield break;
    }
    
    /// <summary>
    /// Estimates how many containers stand in a ship slot. It casts down on layer 9 from 13 units
    /// (5 × 2.6) above the slot's base and divides the height of the top surface by 2.6. A miss
    /// returns 0.
    /// </summary>
    public int ContainersInStack (GameObject ship, int row, int col) {
        FillContainer rps = (FillContainer)ship.GetComponent (typeof(FillContainer));
        Vector3 rp = rps.ContainerPosition (row, col, 1);
        Vector3 sp = ship.transform.TransformPoint (rp);
        Vector3 tv1 = new Vector3 (sp.x, sp.y + 5 * 2.6f, sp.z);
        RaycastHit rch = new RaycastHit ();
        var layers = (1 << 9);
        if (!Physics.Raycast (tv1, -Vector3.up, out rch, float.PositiveInfinity, layers)) {
            // Didn't hit ship
            return 0;
        } else {
            int metaZeroIdx;
            // The 0.15 margin guards against rounding just below a whole container. For example, a
            // hit 5.2 above the base gives 5.35/2.6 ≈ 2.06, which becomes 2, and a hit at the base
            // gives 0. The int cast truncates toward zero.
            metaZeroIdx = (int)((rch.point.y - sp.y + 0.15f) / 2.6f);
            return metaZeroIdx;
        }
    }

    /// <summary>
    /// Plans up to numCont single-container unload tasks for one row. Each task takes from the
    /// currently fullest column, and the column count is reduced before the next choice.
    /// </summary>
    public UnityScript.Lang.Array DecomposeUnloadingTask(CraneJob theJob) {
        var tlist = new UnityScript.Lang.Array();
        int colCount;
        if (theJob.row == 1)
            colCount = 12;
        else
            colCount = 13;
        int[] counts = new int[colCount];
        var total = 0;
        for (int column = 1; column <= colCount; column++) {
            counts[column - 1] = (ContainersInStack (theJob.ship, theJob.row, column));
            total += counts[column - 1];
        }
        // total counts down with each planned task, so planning stops once the row's counted
        // containers are all taken.
        for (int next = 0; next < theJob.numCont; next++) {
            // The plan stops early once every counted container has been assigned.
            if (total == 0)
                break; // Done
            var task = new CraneTask ();
            task.loading = false;
            task.ship = theJob.ship;
            task.shipScript = theJob.script;
            task.shipStack = new ShipStackType ();
            task.done = false;
            task.shipStack.row = theJob.row;
            task.shipStack.num = 1;
            int maxFull;
            maxFull = -1;
            // The strict comparison picks the first fullest column on ties. For example, counts
            // [3,5,5] choose column 2, then [3,4,5] choose column 3.
            for (int column = 1; column <= colCount; column++) {
                if (counts [column - 1] > maxFull) {
                    maxFull = counts [column - 1];
                    task.shipStack.col = column;
                }
            }
            counts [task.shipStack.col - 1]--;
            total--;
            tlist.Push (task);
        }
        return tlist;
    }

    /// <summary>
    /// Plans exactly numCont single-container load tasks for one row. Each places into the
    /// currently emptiest column, with no capacity or total check.
    /// </summary>
    public UnityScript.Lang.Array DecomposeLoadingTask(CraneJob theJob) {
        var tlist = new UnityScript.Lang.Array();
        int colCount;
        if (theJob.row == 1)
            colCount = 12;
        else
            colCount = 13;
        int[] counts = new int[colCount];
        var total = 0;
        for (int column = 1; column <= colCount; column++) {
            counts[column - 1] = (ContainersInStack (theJob.ship, theJob.row, column));
            total += counts[column - 1];
        }
        for (int next = 0; next < theJob.numCont; next++) {
            var task = new CraneTask ();
            task.loading = true;
            task.ship = theJob.ship;
            task.shipScript = theJob.script;
            task.shipStack = new ShipStackType ();
            task.done = false;
            task.shipStack.row = theJob.row;
            task.shipStack.num = 1;
            int minEmpty;
            // 99 is above any count here, so the first column always seeds the minimum. Ties go to
            // the lowest column.
            minEmpty = 99;
            for (int column = 1; column <= colCount; column++) {
                if (counts [column - 1] < minEmpty) {
                    minEmpty = counts [column - 1];
                    task.shipStack.col = column;
                }
            }
            // The local count grows with each assignment, so loads spread out. For example,
            // [2,0,0,1] gives columns 2, 3 and then 2.
            counts [task.shipStack.col - 1]++;
            tlist.Push (task);
        }
        return tlist;
    }

    public void OnDrawGizmos() {
        Vector3 center = this.transform.TransformPoint(new Vector3(-9, 0.05f, 12.2f*-1/2));
        Vector3 other = center;
        other.x += +18;
        Gizmos.DrawLine(center, other);
        other.z += 12.2f; center.z += 12.2f;
        Gizmos.DrawLine(center, other);
    }

    // Use this for initialization
    public void Start() {
        // The ship is looked up as the root object named Ship1. Start assumes it exists and
        // carries a FillContainer.
        var theShip = GameObject.Find("/Ship1");
        controlScript = (CraneControl)GetComponent(typeof(CraneControl));
        controlScript.isAIControlled = true;
        theJob = new CraneJob();
        // loading is set to true here, so Start always builds load tasks. The unloading branch
        // below runs only if this value changes.
        theJob.loading = true;
        theJob.ship = theShip;
        theJob.script = (FillContainer)theShip.GetComponent(typeof(FillContainer));
        // The row comes from the control script and decides 12 or 13 columns in the decomposers.
        theJob.row = controlScript.loadRow;
        theJob.numCont = 10;
        UnityScript.Lang.Array tlist;
        if (theJob.loading)
            tlist = DecomposeLoadingTask(theJob);
        else
            tlist = DecomposeUnloadingTask(theJob);
        // theTasks must be filled before CraneSM starts, because CraneSM iterates over it.
        theTasks = tlist.ToBuiltin(typeof(CraneTask)) as CraneTask[];
        StartCoroutine_Auto(CraneSM());
    }

    // Update is called once per frame
    public void Update() {
    }

    public void Main() {
    }
}
/// <summary>
/// One crane job: a ship, its FillContainer, a row and how many containers to move. The decomposers
/// split it into CraneTask entries.
/// </summary>
[System.Serializable]
public class CraneJob {
    public bool loading;
    public GameObject ship;
    public FillContainer script;
    public int row;
    /// <summary>
    /// For loading, exactly this many tasks are made. For unloading, this is an upper limit reduced
    /// by what the row holds.
    /// </summary>
    public int numCont;
    public CraneJob() {
    }
}
/// <summary>
/// One unit of work for a state machine. It holds a ship, a row and column in shipStack, and a
/// count in shipStack.num that the machine decrements. The machine sets done when that count hits
/// zero, which lets CraneSM move to the next task.
/// </summary>
[System.Serializable]
public class CraneTask {
    /// <summary>
    /// Chooses CraneLoadSM when true and CraneUnloadSM when false.
    /// </summary>
    public bool loading;
    public CraneOpStates state;
    public GameObject ship;
    public FillContainer shipScript;
    /// <summary>
    /// row and col pick the ship slot. For load tasks, col is the destination column. For unload
    /// tasks, it is the column emptied.
    /// </summary>
    public ShipStackType shipStack;
    public float targX;
    // Local
    public float targY;
    // Local
    public float maxVel;
    // Local
    public bool done;
    public CraneTask() {
    }
}
