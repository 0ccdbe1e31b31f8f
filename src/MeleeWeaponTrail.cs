/*
 * Builds a ribbon mesh behind a moving blade by sampling the world positions of a base and a tip
 * transform and drawing a quad strip between successive samples, coloured and sized by age. Start
 * creates a separate world-space mesh object and the work buffers. Each Update trims samples older
 * than the lifetime, then decides whether the current sample is stored, added to a turn group, or
 * only drawn as the live head, and then writes vertices, colours and UVs into buffers that
 * ResizeWorkVectors grows. Stored samples live in _points, samples taken during a sharp turn
 * collect in _jointPoints until they are merged back, and _smoothedJointPoints holds
 * curve-smoothed turn samples. ClearAndReset rebuilds everything by calling Start again, and
 * OnPool stops emission and destroys the mesh object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class MeleeWeaponTrail : MonoBehaviour , IPoolObject
{
	
	/// <summary>
	/// One blade sample: base and tip world positions plus the Time.time its age is measured from.
	/// </summary>
	public class Point {
		public float timeCreated = 0;
		public Vector3 basePosition;
		public Vector3 tipPosition;
		
		public bool lineBreak = false;
		
		public Point() {
			
		}
	}
	
	public float gizmoRadius = 0.5f;
	
	/// <summary>
	/// Seconds left to emit. Zero means emit with no time limit; once counting down, it turns
	/// emission off on reaching zero or below.
	/// </summary>
	[SerializeField]
	float _emitTime;
	[SerializeField]
	Material _material;
	/// <summary>
	/// Colour keys spread evenly over a sample's age, from new to the lifetime; with more than two
	/// keys, the strip is also split at matching path distances.
	/// </summary>
	[SerializeField]
	Color[] _colors;
	/// <summary>
	/// Width keys by age, used as how far the strip extends past base and tip, as a fraction of the
	/// blade length.
	/// </summary>
	[SerializeField]
	float[] _sizes;
	/// <summary>
	/// When set, the component destroys itself, its mesh and its trail object once emission is off
	/// and _points is empty.
	/// </summary>
	[SerializeField]
	bool _autoDestruct = false;
	public	bool  alwaysDrawGizmos = false;
	
	/// <summary>
	/// Stored samples ordered oldest first; index 0 is the tail end that UpdateTail trims.
	/// </summary>
	List<Point> _points = new List<Point>();
	List<Point> _jointPoints = new List<Point>();
	List<Point> _smoothedJointPoints = new List<Point>();

	bool _lastFrameEmit = true;
	
	[SerializeField]
	Transform _base, _tip;
	
	[SerializeField]
	bool _emit = true;
	/// <summary>
	/// Write-only. Setting it true while _emitTime is already below zero is undone by the next
	/// Update, which turns emission back off.
	/// </summary>
	public bool Emit {
		set {
			_emit = value;
		}
	}
	[SerializeField]
	float _lifeTime = 1.0f;
	/// <summary>
	/// Minimum mean movement of base and tip between stored samples; Start scales it by _lifeTime
	/// and squares it.
	/// </summary>
	[SerializeField]
	float _maxVertexDistance = 0.1f;
	float _maxVertexDistanceSqr;
	[SerializeField]
	float _maxJointAngle = 30;
	[SerializeField]
	float _maxStraightLineAngle = 10.0f;

	/// <summary>
	/// Fraction of _lifeTime before expiry at which the oldest stored samples are left out of the
	/// drawn strip.
	/// </summary>
	[SerializeField]
	float lifeTimeStrip = 0.05f;
	
	/// <summary>
	/// Capacity of the work buffers in samples, two vertices each; Start leaves it at 8, and
	/// ResizeWorkVectors raises it two at a time.
	/// </summary>
	int _nbAvailablePoints = INITIAL_NB_AVAILABLE_POINTS;
	static int INITIAL_NB_AVAILABLE_POINTS = 8;
	GameObject _o;
    public Mesh _trailMesh;
	
	/// <summary>
	/// Base and tip from the previous emitting frame; after the trail empties, the first sample is
	/// stored only once the blade has turned or moved enough from this pose.
	/// </summary>
	Point _lastPosition;
	
	[SerializeField]
	int subdivisions = 4;
	
	/// <summary>
	/// Scratch control points holding the last four turn samples, reused each frame.
	/// </summary>
	Vector3[] mTipPoints = new Vector3[4];
	Vector3[] mBasePoints = new Vector3[4];
	
	/// <summary>
	/// Mesh buffers assigned to _trailMesh every frame: two vertices, colours and UVs per sample
	/// and six triangle indices per segment. Example: 8 samples give 16 vertices and 42 indices.
	/// </summary>
	Vector3[] _workVertices = new Vector3[INITIAL_NB_AVAILABLE_POINTS * 2];
	Vector2[] _workUV = new Vector2[INITIAL_NB_AVAILABLE_POINTS * 2];
	int[] _workTriangles = new int[(INITIAL_NB_AVAILABLE_POINTS - 1) * 6];
	Color[] _workColors = new Color[INITIAL_NB_AVAILABLE_POINTS * 2];
	
	int _lastFramePointCount;
	/// <summary>
	/// Index of the first stored sample drawn this frame; reset to zero once used.
	/// </summary>
	int _stripIndex;
	
	Vector3 _lastCameraPosition1;
	Vector3 _lastCameraPosition2;
	float _positionTimeRatio;
	
    public bool m_OnlyActiveWhenQSAttack;

    private bool shouldupdate = false;
    private int updateState = 0;
    /// <summary>
    /// Last sample removed from the tail; UpdateTail interpolates from it toward the next sample so
    /// the tail end moves smoothly instead of jumping.
    /// </summary>
    private Point oldPoint = null;
	void Start()  {
		_points.Clear ();
		_jointPoints.Clear ();
		_smoothedJointPoints.Clear ();
		_lastPosition = new Point ();
		_lastPosition.basePosition = _base.position;
		
		_lastPosition.tipPosition= _tip.position;
		
		if (_o != null) {
			Destroy (_o);
		}
		// A separate root object at the world origin, with identity rotation and unit scale, so
		// world-space sample positions can be written as vertex positions unchanged.
		_o = new GameObject("Trail");
		_o.transform.parent = null;
		_o.transform.position = Vector3.zero;
		_o.transform.rotation = Quaternion.identity;
		_o.transform.localScale = Vector3.one;
		_o.AddComponent(typeof(MeshFilter));
		_o.AddComponent(typeof(MeshRenderer));
		_o.renderer.material = _material;
		_trailMesh = new Mesh();
		_trailMesh.name = name + "TrailMesh";
		_o.GetComponent<MeshFilter>().mesh = _trailMesh;
		_o.GetComponent<MeshRenderer>().castShadows = false;
		_o.GetComponent<MeshRenderer>().receiveShadows = false;
		
		// Example: _maxVertexDistance 0.1 and _lifeTime 1 give a squared threshold of 0.01, which
		// IsFarEnough compares against squared lengths.
		_maxVertexDistanceSqr = _maxVertexDistance * _lifeTime;
		_maxVertexDistanceSqr *= _maxVertexDistanceSqr;

		// Only ResizeWorkVectors writes the triangle indices, so the buffers are sized through it,
		// from two samples below the initial count.
		_nbAvailablePoints = INITIAL_NB_AVAILABLE_POINTS - 2;
		ResizeWorkVectors ();
		
		subdivisions = 0;
	}
	
	/// <summary>
	/// Destroys the trail object and mesh and clears _o so Start does not destroy it again, then
	/// rebuilds from the current base and tip.
	/// </summary>
	public void ClearAndReset() {
		Destroy (_o);
		Destroy (_trailMesh);
		_o = null;
		Start ();
	}
	
	/// <summary>
	/// True when the base-to-tip direction differs by more than _maxJointAngle degrees between the
	/// two samples.
	/// </summary>
	private bool IsJoint (Point a, Point b) {
		Vector3 v1 = a.tipPosition - a.basePosition;
		Vector3 v2 = b.tipPosition - b.basePosition;
		return Vector3.Angle (v1, v2) > _maxJointAngle;
	}
	/// <summary>
	/// True when b lies on a near-straight path between a and c, checked separately for the tip
	/// path and the base path.
	/// </summary>
	private bool IsStraightLine(Point a, Point b, Point c) {
		
		bool isStraightLine = false;
		// Samples whose tips are more than 10 units apart (squared 100) are never treated as
		// straight.
		if ((a.tipPosition - c.tipPosition).sqrMagnitude > 100.0f)  {
			return false;
		}
		Vector3 v1 = a.tipPosition - b.tipPosition;
		Vector3 v2 = b.tipPosition - c.tipPosition;
		// Segments shorter than 0.01 units (squared 0.0001) give no usable angle and are skipped,
		// so a blade that is standing still counts as straight.
		if (v1.sqrMagnitude > 0.0001f && v2.sqrMagnitude > 0.0001f) {
			isStraightLine |= Vector3.Angle (v1, v2) > _maxStraightLineAngle;
		}
		
		v1 = a.basePosition - b.basePosition;
		v2 = b.basePosition - c.basePosition;
		
		if (v1.sqrMagnitude > 0.0001f && v2.sqrMagnitude > 0.0001f) {
			isStraightLine |= Vector3.Angle (v1, v2) > _maxStraightLineAngle;
		}
		
		return !isStraightLine;
		
	}
	
	private bool IsFarEnough(Point a, Point b) {
		Vector3 v1 = a.tipPosition - b.tipPosition;
		Vector3 v2 = a.basePosition - b.basePosition;

		// Averages the tip and base displacement vectors before squaring. Example: tip moved +1
		// and base moved -1 on one axis average to zero, so a blade spinning about its middle is
		// not far enough.
		return ((v1 + v2) * 0.5f).sqrMagnitude > _maxVertexDistanceSqr;
		
	}

	private bool IsLongEnough(Point a) {
		return Time.time - a.timeCreated > _lifeTime;

	}
	int jointIndex = -1;

    /// <summary>
    /// Trims the head of pts, which is the oldest sample, using refP as the sample that follows it.
    /// </summary>
    private void UpdateTail(Point refP, List<Point> pts) {
        float age = Time.time - refP.timeCreated;

        // When the following sample has also expired, the head is dropped and kept in oldPoint for
        // the next interpolation.
        if (age > _lifeTime) {
            oldPoint = refP;
            pts.RemoveAt (0);
        }
        else {
            float diff = Time.time - oldPoint.timeCreated;

            // Fraction of the way from oldPoint to refP where age equals _lifeTime. Example:
            // oldPoint aged 1.2 s, refP aged 0.8 s and a lifetime of 1 s give (1.2-1)/(1.2-0.8) =
            // 0.5, a point halfway with age 1.0.
            float newCoef = (diff - _lifeTime) / (diff - age);
            Vector3 vDir = (refP.basePosition - oldPoint.basePosition);
            Vector3 tDir = (refP.tipPosition - oldPoint.tipPosition);

            Point newOld = new Point ();

            newOld.basePosition = oldPoint.basePosition + newCoef * vDir;
            newOld.tipPosition = oldPoint.tipPosition + newCoef * tDir;
            newOld.timeCreated = (oldPoint.timeCreated * (1.0f - newCoef)) + (refP.timeCreated * newCoef);
            // Replacing rather than removing keeps the head pinned at exactly the lifetime, so the
            // tail shrinks smoothly between stored samples.
            pts[0] = newOld;
        }
               
    }
    float headTimeCapture = 0.0f;
	void Update() {
        // Nothing is sampled or drawn while time is slowed or paused, so the trail stays frozen as
        // it is.
        if (Time.timeScale < 1f)
        {
            return;
        }
		if (_emit && _emitTime != 0) {
			_emitTime -= Time.deltaTime;
			// A timer landing exactly on zero would stay there, and zero means no limit; -1 lets
			// the next check switch emission off this frame.
			if (_emitTime == 0) {
				_emitTime = -1;
			}
			if (_emitTime < 0) {
				_emit = false;
			}
		}
		
		if (!_emit && _points.Count == 0 && _autoDestruct) {
			Destroy (_o);
			Destroy (_trailMesh);
			Destroy (gameObject);
			return;
		}
		
		bool shouldRebuildMesh = false;
		
		// The live head sample; when it is not stored, it is still appended to the drawn strip.
		Point newPoint = new Point();


		if (_emit) {	
			float capturedTime = 0;

			// First sample after the trail emptied. It is stored only when the blade has turned or
			// moved enough since the last recorded pose; otherwise the frame ends without touching
			// the mesh.
			if (_points.Count == 0 && _jointPoints.Count == 0) {
                oldPoint = null;
				Point p = new Point();
				p.basePosition = _base.position;
				p.tipPosition = _tip.position;
				p.timeCreated = Time.time;
                headTimeCapture = 0f;
				if (IsJoint(p, _lastPosition) || IsFarEnough (p, _lastPosition)) 
					_points.Add (p);
				else
					return;
			}

			else if (_points.Count == 0 && (Time.time - _jointPoints[0].timeCreated) > _lifeTime) 
            {
                // Tail trimming for a trail made only of turn samples. When one remains, a sample
                // at the current pose, dated back to about one lifetime ago, stands in as the
                // following sample and is stored if it is far enough away.
                if (oldPoint == null)
				{
					oldPoint = _points[0];
				}
				Point pN;
				if (_jointPoints.Count == 1) {

					if (headTimeCapture < 0.1f) {
						capturedTime = Time.time - _lifeTime;
                    }
                    else {
                        capturedTime = headTimeCapture;
					}

					Point p = new Point();
					p.basePosition = _base.position;
					p.tipPosition = _tip.position;
					p.timeCreated = capturedTime;

					pN = p;

                    if (IsFarEnough(_jointPoints[0], p)) {
                        _jointPoints.Add(p);
                    }
                } else {
					pN = _jointPoints[1];
				}

                UpdateTail (pN, _jointPoints);
                
            } 
			else if (_points.Count != 0 && (Time.time - _points[0].timeCreated) > _lifeTime) {
				// Tail trimming for stored samples: the second sample, the first turn sample, or a
				// back-dated sample at the current pose serves as the one following the head.
				if (oldPoint == null)
				{
					oldPoint = _points[0];
				}
				Point pN;

				if (_points.Count == 1 && _jointPoints.Count > 0) {
					pN = _jointPoints[0];
				}
                else if (_points.Count == 1) {

                    if (headTimeCapture < 0.1f) {
                        capturedTime = Time.time - _lifeTime;
                    }
                    else {
                        capturedTime = headTimeCapture - _lifeTime;
                    }
					Point p = new Point();
					p.basePosition = _base.position;
					p.tipPosition = _tip.position;
                    p.timeCreated = capturedTime;
					pN = p;
                    
                    if (IsFarEnough(_points[0], p)) {
                        _points.Add(p);
                    }
				}
                else {
					pN = _points[1];
				}
				UpdateTail (pN, _points);
			}


			// Tail trimming can empty both lists; the mesh is then cleared and nothing else is
			// drawn this frame.
			if (_points.Count == 0 && _jointPoints.Count == 0) {
				_trailMesh.Clear ();
				return;
			}

			
			newPoint.basePosition = _base.position;
			newPoint.tipPosition = _tip.position;

            // The head time is refreshed when unset, or when the tip jumped more than one unit
            // since last frame (squared length above 1).
            if(headTimeCapture < 0.1f || (newPoint.tipPosition - _lastPosition.tipPosition).sqrMagnitude > 1.0f)
                headTimeCapture = Time.time;
            newPoint.timeCreated = Time.time;
			_lastPosition.basePosition = _base.position;
			_lastPosition.tipPosition= _tip.position;

			// With no turn in progress, a blade rotation past _maxJointAngle, or a bend in the
			// path against the last two stored samples, starts a new turn group at index 0.
			if (_jointPoints.Count == 0 && (IsJoint (_points[_points.Count-1], newPoint) ||
				    (_points.Count > 1 && !IsStraightLine(newPoint, _points[_points.Count - 1], _points[_points.Count - 2]))
				    )){
					
				jointIndex = 0;
				
				_jointPoints.Add (newPoint);
				shouldRebuildMesh = true;
			}
			else {
				// Only meaningful with two or more turn samples; with fewer, it stays false.
				bool stright = _jointPoints.Count > 1 && IsStraightLine (newPoint, _jointPoints[_jointPoints.Count - 1], _jointPoints[_jointPoints.Count - 2]);
				
				// The turn ends and is merged into _points, followed by the new sample, when the
				// path is straight again and has moved far enough, or when the last smoothed
				// sample has aged past the lifetime.
				if ((_jointPoints.Count == 1 || stright)
				    && IsFarEnough(_jointPoints[_jointPoints.Count-1], newPoint) 
                    || 
				    (_smoothedJointPoints.Count != 0 && IsLongEnough(_smoothedJointPoints[_smoothedJointPoints.Count - 1]))
				    )
                {
					
					// Smoothed samples replace the turn samples they cover; only turn samples from
					// jointIndex on are appended after them.
					if (_smoothedJointPoints.Count != 0) {
						_points.AddRange (_smoothedJointPoints);
						if (_jointPoints.Count - jointIndex != 0)
							_points.AddRange (_jointPoints.GetRange(jointIndex, _jointPoints.Count - jointIndex));
						_points.Add (newPoint);
						shouldRebuildMesh = true;
						
						_smoothedJointPoints.Clear ();
						_jointPoints.Clear ();
						jointIndex = -1;
					}
					else {
						_points.AddRange (_jointPoints);
						_points.Add (newPoint);
						shouldRebuildMesh = true;
						_jointPoints.Clear ();
						jointIndex = -1;
					}
				}
				
				else if ((_jointPoints.Count > 0 && (IsJoint (_jointPoints[_jointPoints.Count - 1], newPoint)
				                                     ) || 
				     (_jointPoints.Count > 1 && !stright))) {
					
					// Still turning: the blade keeps rotating or the path keeps bending, so the
					// sample joins the turn group.
					_jointPoints.Add (newPoint);
					shouldRebuildMesh = true;
				}
				else if (_jointPoints.Count == 0 && _points.Count == 1) {
					if (oldPoint != null && !IsStraightLine(newPoint, _points[0], oldPoint)) {
                        Debug.Log("test");
						jointIndex = 0;
						_jointPoints.Add (newPoint);
						shouldRebuildMesh = true;
					}
					else if (IsFarEnough(_points[0], newPoint)) {
						_points.Add (newPoint);
						shouldRebuildMesh = true;
					}
					
				}
			}
			
			// The last four turn samples go through Interpolate.NewCatmullRom, tips and bases
			// separately. The results are appended to _smoothedJointPoints, with times spread
			// linearly from the oldest to the newest of the four.
			if (_jointPoints.Count >= 4 && jointIndex < _jointPoints.Count && subdivisions != 0) {
				
				mTipPoints[0] = _jointPoints[_jointPoints.Count - 4].tipPosition;
				mTipPoints[1] = _jointPoints[_jointPoints.Count - 3].tipPosition;
				mTipPoints[2] = _jointPoints[_jointPoints.Count - 2].tipPosition;
				mTipPoints[3] = _jointPoints[_jointPoints.Count - 1].tipPosition;
				
				IEnumerable<Vector3> tipEnumSmoothed = Interpolate.NewCatmullRom(mTipPoints, subdivisions, false);
				
				mBasePoints[0] = _jointPoints[_jointPoints.Count - 4].basePosition;
				mBasePoints[1] = _jointPoints[_jointPoints.Count - 3].basePosition;
				mBasePoints[2] = _jointPoints[_jointPoints.Count - 2].basePosition;
				mBasePoints[3] = _jointPoints[_jointPoints.Count - 1].basePosition;
				
				IEnumerable<Vector3> baseEnumSmoothed = Interpolate.NewCatmullRom(mBasePoints, subdivisions, false);
				
				List<Vector3> tipPointsSmoothed = new List<Vector3>(tipEnumSmoothed);
				List<Vector3> basePointsSmoothed = new List<Vector3>(baseEnumSmoothed);
				
				float oldestTimeCreated = _jointPoints[_jointPoints.Count - 4].timeCreated;
				float newTimeCreated = _jointPoints[_jointPoints.Count - 1].timeCreated;
				int i = 0; 
				// When smoothed samples exist, the start index skips those already produced.
				// Example: 4 subdivisions, 6 smoothed and 5 turn samples give jointIndex (6+4)/5 =
				// 2, count 3, i = 1, then jointIndex 5 and i = 1*4 + 1 - 4 = 1.
				if (_smoothedJointPoints.Count > 0) {
					jointIndex = (_smoothedJointPoints.Count + subdivisions) / (1+subdivisions);
					int count = _jointPoints.Count - jointIndex;
					i = 4 - count;
					jointIndex += count;
					i = i *subdivisions + i - subdivisions; 
				}
				for (; i < tipPointsSmoothed.Count && i < basePointsSmoothed.Count; i++) {
					Point p = new Point();
					p.basePosition = basePointsSmoothed[i];
					p.tipPosition = tipPointsSmoothed[i];
					p.timeCreated = Mathf.Lerp(oldestTimeCreated, newTimeCreated, (float)i / tipPointsSmoothed.Count);
					_smoothedJointPoints.Add (p);
                    
				}
			}
		}
		

		// Finds the last of the leading samples, ignoring the newest two, that is older than
		// _lifeTime*(1 - lifeTimeStrip); drawing starts there. Example: lifetime 1 and
		// lifeTimeStrip 0.05 select samples older than 0.95 s.
		for (int i = 0; i < _points.Count - 2; ++i) {
			Point p = _points[i];
			float timeAlive = Time.time - p.timeCreated - _lifeTime;
			if (timeAlive > -lifeTimeStrip * _lifeTime) {
				_stripIndex = i;
			} else {
				break;
			}

		}

		// The drawn strip is built in order: stored samples from _stripIndex, smoothed turn
		// samples, unsmoothed turn samples from jointIndex, then the live head unless a sample was
		// stored this frame.
		List<Point> modifiablePoints = new List<Point>(_points.GetRange (_stripIndex, _points.Count - _stripIndex));
		_stripIndex = 0;
		
		if (_smoothedJointPoints.Count != 0) {
			modifiablePoints.AddRange(_smoothedJointPoints);
		}
		if (jointIndex != -1) {
			modifiablePoints.AddRange(_jointPoints.GetRange(jointIndex, _jointPoints.Count - jointIndex));

		}
		
		if (!shouldRebuildMesh) {
			modifiablePoints.Add (newPoint);
		} else {
			// A sample stored this frame already marks the head, so the head time restarts.
			headTimeCapture = Time.time;
		}

		float totalDist = 0.0f;
		
		for (int i = 1; i < _stripIndex; ++i) {
			totalDist += ((_points[i].tipPosition - _points[i - 1].tipPosition).magnitude + (_points[i].basePosition - _points[i - 1].basePosition).magnitude) * 0.5f;
			
		}
		
		// distances[i] is the path length up to sample i, each step being the mean of the tip
		// movement and the base movement.
		List<float> distances = new List<float>();
		distances.Add (totalDist);
		for (int i = 1; i < modifiablePoints.Count; ++i) {
			distances.Add(((modifiablePoints[i].tipPosition - modifiablePoints[i - 1].tipPosition).magnitude + (modifiablePoints[i].basePosition - modifiablePoints[i - 1].basePosition).magnitude) * 0.5f + distances[i - 1]);
		}
		
		// With more than two colours, samples are inserted at evenly spaced path distances so each
		// colour boundary falls on a vertex. Example: length 3 and 4 colours give spacing 1 and
		// new samples at distances 1 and 2, but none at the end.
		if (_colors.Length > 2) {
			float ratio = distances[distances.Count - 1] / (_colors.Length - 1);
			
			
			
			
			float targetDistance = (Mathf.Floor (totalDist / ratio) + 1) * ratio;
			
			
			
			for (int i = 1; i < modifiablePoints.Count; ++i) {
				if (distances[i] > targetDistance) {
					
					// coef is the share of segment i-1..i lying past the target, so the new sample
					// sits 1 - coef of the way from i-1. Example: distances 0.5 and 1.5 with
					// target 1 give coef 0.5, the midpoint.
					float coef = (distances[i] - targetDistance) / (distances[i] - distances[i-1]);
					Vector3 vDir =(modifiablePoints[i].basePosition - modifiablePoints[i - 1].basePosition);
					Vector3 tDir = (modifiablePoints[i].tipPosition - modifiablePoints[i - 1].tipPosition);
					
					Point newOld = new Point();
					
					newOld.basePosition = modifiablePoints[i - 1].basePosition + (1.0f - coef) * vDir;
					newOld.tipPosition = modifiablePoints[i - 1].tipPosition + (1.0f - coef) * tDir;
					newOld.timeCreated = (coef) * modifiablePoints[i - 1].timeCreated + (1.0f - coef) * modifiablePoints[i].timeCreated;
					
					// After an insert, the next pass reaches the original sample, now at i+1, so a
					// long segment can be split more than once.
					modifiablePoints.Insert(i, newOld);
					
					distances.Insert(i, targetDistance);
					targetDistance += ratio;
				}
				if (targetDistance >= distances[distances.Count - 1] - ratio + 0.001f) {
					break;
				}
			}
		}
		
			
		_lastFrameEmit = _emit;

		// The mesh is cleared whenever the sample count changes, before new arrays are assigned.
		// With one sample or none, drawing stops here and the cleared mesh stays empty.
		if (modifiablePoints.Count != _lastFramePointCount) {
			_trailMesh.Clear ();
			_lastFramePointCount = modifiablePoints.Count;
			if (modifiablePoints.Count <= 1)
				return;
		}
		
		bool dummy = false;
		
		// Buffers grow by two samples per call until every sample fits. Returns true when resized so
		// the mesh is cleared before arrays of the new size are assigned.
		while (modifiablePoints.Count > _nbAvailablePoints && ResizeWorkVectors ()) {
			dummy = true;
		}
			
		
		// Samples are written right-aligned into the last Count slots of the buffers, so the
		// triangle indices need no rewrite as the count varies.
		for (int n = 0, i = _nbAvailablePoints - modifiablePoints.Count; n < modifiablePoints.Count && i < _nbAvailablePoints; ++n, ++i) {
			Point p = modifiablePoints[n];
			
			// Age as a fraction of the lifetime: 0 for a new sample, 1 at expiry.
			float timeAlive = (Time.time - p.timeCreated) / _lifeTime;
			
			Color c = Color.Lerp (Color.white, Color.clear, timeAlive);
			
			if (_colors != null && _colors.Length > 0) {
				// Example: 3 colours at age fraction 0.6 give coeff 1.2, keys 1 and 2, and t 0.2.
				// The clamps keep both keys in range for a one-key array and for ages past the
				// lifetime.
				float coeff = timeAlive * (_colors.Length-1);
				float first = Mathf.Floor(coeff);
				float second = Mathf.Clamp (Mathf.Ceil(coeff), 1, _colors.Length-1);
				float t = Mathf.InverseLerp(first, second, coeff);
				
				if (first >= _colors.Length) {
					first = _colors.Length - 1;
				}
				if (first < 0) {
					first = 0;
				}
				if (second >= _colors.Length) {
					second = _colors.Length - 1;
				}
				if (second < 0) {
					second = 0;
				}
				c = Color.Lerp(_colors[(int)first], _colors[(int)second], t);
			}
			
			float w = 0;
			
			// Same key lookup as the colours; with no sizes, w stays 0 and the strip runs exactly
			// from base to tip.
			if (_sizes != null && _sizes.Length > 0) {
				float coeff =  timeAlive * (_sizes.Length-1);
				float first = Mathf.Floor(coeff);
				float second = Mathf.Clamp (Mathf.Ceil(coeff), 1, _sizes.Length-1);
				
				if (first >= _sizes.Length){
					first = _sizes.Length-1;
				}
				if (first < 0) {
					first = 0;
				}
				if (second >= _sizes.Length){
					second = _sizes.Length-1;
				}
				if (second < 0) {
					second = 0;
				}
				float t = Mathf.InverseLerp(first, second, coeff);
				w = Mathf.Lerp(_sizes[(int)first], _sizes[(int)second], t);
			}
			
			// Each end is pushed outward by w/2 of the blade length. Example: w 1 makes the strip
			// twice the blade length.
			Vector3 dir = p.tipPosition - p.basePosition;
			_workVertices[i * 2] = p.basePosition - dir * w * 0.5f;
			_workVertices[i * 2 + 1] = p.tipPosition + dir * w * 0.5f;
			
			_workColors[i * 2 + 0] = _workColors[i * 2 + 1] = c;
			
			// U runs from 0 to 1 along the path length; V is 0 on the base edge and 1 on the tip
			// edge.
			float currentDistance = distances[n] / distances[distances.Count - 1];
			_workUV[i * 2] = new Vector2(currentDistance, 0);
			_workUV[i * 2 + 1] = new Vector2(currentDistance, 1);
			
		}
		
		// Unused leading slots copy the first real sample, so their triangles have zero area and
		// draw nothing.
		for (int i = 0; i < _nbAvailablePoints - modifiablePoints.Count; ++i) {
			_workVertices[i * 2] = _workVertices[(_nbAvailablePoints - modifiablePoints.Count) * 2];
			_workVertices[i * 2 + 1] = _workVertices[(_nbAvailablePoints - modifiablePoints.Count) * 2 + 1];
			
			_workColors[i * 2] = _workColors[(_nbAvailablePoints - modifiablePoints.Count) * 2 + 0];
			_workColors[i * 2 + 1] = _workColors[(_nbAvailablePoints - modifiablePoints.Count) * 2 + 1];
			
			_workUV[i * 2] = _workUV[(_nbAvailablePoints - modifiablePoints.Count) * 2 + 0];
			_workUV[i * 2 + 1] = _workUV[(_nbAvailablePoints - modifiablePoints.Count) * 2 + 1];
			
		}
		
		if (dummy) {
			_trailMesh.Clear ();
		}
		
		_trailMesh.vertices = _workVertices;
		_trailMesh.colors = _workColors;
		_trailMesh.uv = _workUV;
		_trailMesh.triangles = _workTriangles;
		_trailMesh.RecalculateBounds ();
    
	}
	
	/// <summary>
	/// Grows capacity by two samples and rewrites every triangle index. Segment i joins vertices
	/// 2i-2 to 2i+1 as two triangles; for i = 1 these are (0,1,2) and (3,2,1). Returns false
	/// without resizing once capacity is 32767 or more.
	/// </summary>
	bool ResizeWorkVectors () {
		if (_nbAvailablePoints < 32767) {
			_nbAvailablePoints += 2;
			Array.Resize (ref _workVertices, _nbAvailablePoints * 2);
			Array.Resize (ref _workUV, _nbAvailablePoints * 2);
			Array.Resize (ref _workTriangles, (_nbAvailablePoints - 1) * 6);
			Array.Resize (ref _workColors, _nbAvailablePoints * 2);
			
			for (int i = 1; i < _nbAvailablePoints; ++i) {
				_workTriangles[(i-1) * 6 + 0] = i * 2 - 2;
				_workTriangles[(i-1) * 6 + 1] = i * 2 - 1;
				_workTriangles[(i-1) * 6 + 2] = i * 2;
				
				_workTriangles[(i-1) * 6 + 3] = i * 2 + 1;
				_workTriangles[(i-1) * 6 + 4] = i * 2;
				_workTriangles[(i-1) * 6 + 5] = i * 2 - 1;
			}
			return true;
		}
		return false;
		
	}
	/// <summary>
	/// Draws a green sphere at the base and a red one at the tip. This handler draws when
	/// alwaysDrawGizmos is set, and OnDrawGizmosSelected draws only when it is not, so the spheres
	/// are never drawn twice.
	/// </summary>
	void OnDrawGizmos() {
		if (alwaysDrawGizmos) {
			if (_base != null) {
				Gizmos.color = new Color(0.0f,1.0f,0.0f,0.5f);
				Gizmos.DrawSphere (_base.position, gizmoRadius);
			}
			if (_tip != null) {
				Gizmos.color = new Color(1.0f,0.0f,0.0f,0.5f);
				Gizmos.DrawSphere (_tip.position, gizmoRadius);
			}
		}
	}
	
	
	void OnDrawGizmosSelected() {
		if (!alwaysDrawGizmos) {
			if (_base != null) {
				Gizmos.color = new Color(0.0f,1.0f,0.0f,0.5f);
				Gizmos.DrawSphere (_base.position, gizmoRadius);
			}
			if (_tip != null) {
				Gizmos.color = new Color(1.0f,0.0f,0.0f,0.5f);
				Gizmos.DrawSphere (_tip.position, gizmoRadius);
			}
		}
	}
	
	/// <summary>
	/// Pool hook: stops emission, destroys the trail object and clears the reference to it.
	/// </summary>
	public void OnPool () {
		Emit = false;
		Destroy (_o);
		_o = null;
	}

	public void OnUnpool () {
		
	}
}
