/*
 * Keeps an ordered list of waypoint transforms and walks an index along it, either wrapping around
 * or bouncing back at the ends. getNearestPoint picks a starting index, getNextPoint advances it,
 * and getPoint reads that waypoint's position; the walking direction starts from moveDown in
 * Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class FakeTweenPath : MonoBehaviour {
	public List<Transform> tweenPoints;
	public bool moveDown;
	public bool loop;
	private bool directionDown;
	// Use this for initialization
	void Start () {
		directionDown = moveDown;
	}
	
	public int getNearestPoint(Vector3 fromPoint) {
		// Compares squared distances, which needs no square root. With an empty list this returns
		// -1.
		float distance = 1000000000;
		float currentDistance = 0;
		int index = -1;
		for(int i = 0; i < tweenPoints.Count; i ++) {
			currentDistance = (tweenPoints[i].position - fromPoint).sqrMagnitude;
			if(currentDistance < distance) {
				distance = currentDistance;
				index = i;
			}
		}
		return index;
	}
	
	public Vector3 getPoint(int pt) {
		return tweenPoints[pt].position;
	}
	
	public int getNextPoint(int pt) {
		if(directionDown) {
			pt --;
		} else {
			pt ++;
		}
		
		// Without loop the index bounces: with 3 points, going up from 2 gives 3, becomes 1, and
		// the direction turns down.
		if(pt >= tweenPoints.Count) {
			if(loop) {
				pt = 0;
			}  else {
				pt = pt - 2;
				directionDown = true;
			}
		} else if (pt < 0) {
			if(loop) {
				pt = tweenPoints.Count - 1;
			} else {
				pt = 1;
				directionDown = false;
			}
		}
		return pt;
	}
}
