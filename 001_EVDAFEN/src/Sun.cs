/*
 * Builds a sunburst mesh of wedge-shaped rays around CenterPoint, turning at AngleSpeed and fading
 * through an alpha tween. Start adds the renderer and filter and creates one Arm per ray. Redraw
 * has each Arm recompute its points and merges them into one dynamic mesh, shifting triangle
 * indices per arm. Update redraws only when angle, size, spread, centre or alpha changed, and
 * turns off the renderer and collider at zero alpha. Each ray's outer edge comes from raycasts
 * back against this object's own collider.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sun: MonoBehaviour
{
	public int Arms = 12;
	public int Resolution;
	public float CenterSize = 1;
	public float Spread = 8;
	
	public Vector3 CenterPoint = Vector3.zero;
	
	public Color StartColor;
	public Color EndColor;
	
	public Material SunMaterial;
	
	public float Angle;
	public float AngleSpeed;
	public bool VisibleAtStart = true;
	
	private float _oldAngle;
	private float _oldSpreadAngle;
	private float _oldCenterSize;
	private Vector3 _oldCenterPoint;
	
	private float _oldAlpha;
	private float _alpha;
	
	private MeshRenderer _meshRenderer;
	private MeshFilter _meshFilter;

	private Mesh _mesh;
	
	private EVDAFEN.ScalarTweener _alphaTweener = new EVDAFEN.ScalarTweener(EVDAFEN.ScalarTweener.TimescaleMode.Normal);
	
	private List<Arm> _arms = new List<Arm>();
	
	private void Start()
	{
		_oldAlpha = _alpha = 1;
		
		// The cached values match the fields here, so the first Update does not redraw again.
		_oldAngle = Angle;
		_oldSpreadAngle = Spread;
		_oldCenterSize = CenterSize;
		_oldCenterPoint = CenterPoint;
		_mesh = new Mesh();
		_mesh.MarkDynamic();
		_meshRenderer = gameObject.AddComponent<MeshRenderer>();
		
		_meshRenderer.sharedMaterial = SunMaterial;
		_meshFilter = gameObject.AddComponent<MeshFilter>();
		
		// The number of Arm objects is fixed here at the value of Arms at Start.
		for (int ii = 0; ii < Arms; ++ii)
		{
			Arm arm = new Arm();
			_arms.Add(arm);
		}
		
		Redraw();

		if (!VisibleAtStart)
		{
			// With alpha at 0, Update keeps the renderer and collider off until a fade-in raises
			// alpha.
			_alpha = _oldAlpha = 0;
			
			_meshRenderer.enabled = false;
			this.collider.enabled = false;
		}
	}

	private void Update()
	{
		
        if (AngleSpeed != 0)
		{
			Angle += AngleSpeed * Time.deltaTime;
		}

		if (_alphaTweener.IsRunning)
		{
			_alphaTweener.Update();
			_alpha = _alphaTweener.Value;
		}

		// These flags are set again every frame from alpha, so enabling or disabling them
		// elsewhere is overwritten.
		if (_alpha > 0)
		{
			_meshRenderer.enabled = true;
			this.collider.enabled = true;
			
	        if (Angle != _oldAngle || CenterSize != _oldCenterSize || Spread != _oldSpreadAngle || CenterPoint != _oldCenterPoint || _alpha != _oldAlpha)
	        {
	        	Redraw();
	        	
	        	_oldAlpha = _alpha;
	        	_oldAngle = Angle;
	        	_oldCenterSize = CenterSize;
	        	_oldSpreadAngle = Spread;
	        	_oldCenterPoint = CenterPoint;
	        }
		}
		else
		{
			_meshRenderer.enabled = false;
			this.collider.enabled = false;
		}
	}
	
	public void FadeOut(float pTime)
	{
		// A running fade is stopped first so it cannot overwrite the new target. A time of zero or
		// less sets alpha at once.
		_alphaTweener.Stop();
		if (pTime > 0)
		{
			_alphaTweener.Start(_alpha, 0, pTime, EaseType.Linear);
		}
		else
		{
			_alpha = 0.0f;
		}
	}
	
	public void FadeIn(float pTime)
	{
		_alphaTweener.Stop();
		if (pTime > 0)
		{
			_alphaTweener.Start(_alpha, 1.0f, pTime, EaseType.Linear);
		}
		else
		{
			_alpha = 1.0f;
		}
	}

	public void FadeIn(float pDelay, float pTime)
	{
		_alphaTweener.Stop();
		// This overload always starts a tween, even when pTime is zero.
		_alphaTweener.Start(_alpha, 1.0f, pDelay, pTime, EaseType.Linear);
	}
	
	private void Redraw()
	{	
        List< Vector3 > vertices = new List< Vector3 >();
        List< Vector2 > uvs = new List< Vector2 >();
        List< int > triangles = new List< int >();
        List< Color > colors = new List< Color >();
        
        int offset = 0;
        int i = 0;
        
        // With 12 arms, each spans 30 degrees: at an Angle of 0, arm 0 runs from -15 to 15 and arm
        // 1 from 15 to 45.
        float angleOffset = 360.0f / Arms;
        
        foreach (var arm in _arms)
        {
        	arm.LeftAngle = angleOffset * i + angleOffset / 2 + Angle;
        	arm.RightAngle = angleOffset * i - angleOffset / 2 + Angle;
        	arm.Resolution = Resolution;
        	arm.RayCollider = this.collider;
		    // Arms work in world space because they raycast against the collider, and their
		    // vertices are converted back to local space below.
		    arm.CenterPoint = transform.TransformPoint(CenterPoint);
		    arm.CenterSize = CenterSize;
		    arm.SpreadAngle = Spread;
		    arm.StartColor = StartColor;
		    arm.EndColor = EndColor;
		    
		    arm.Create(transform);
		    
			foreach (Vector3 v in arm.Vertices)
			{
				vertices.Add(transform.InverseTransformPoint(v));
				uvs.Add(Vector2.zero);
			}
			
			foreach (Color col in arm.Colors)
			{
				// Fading works by scaling each vertex colour's alpha by the current alpha.
				colors.Add(new Color(col.r, col.g, col.b, col.a * _alpha));
			}
			
			foreach (int i2 in arm.Triangles)
			{
				// Each arm has Resolution + 5 vertices when Resolution is 0 or more. With a
				// Resolution of 0, that is 5 per arm, so arm 1's indices are shifted by 5.
				triangles.Add(i2 + offset);
			}
			
			offset += arm.Vertices.Count;
			++i;
		}
		
		// Vertices are assigned before triangles, because Unity checks triangle indices against
		// the current vertex count.
		_mesh.Clear(true);
		_mesh.vertices = vertices.ToArray();
		_mesh.uv = uvs.ToArray();
		_mesh.triangles = triangles.ToArray();
		_mesh.colors = colors.ToArray();
		
		_meshFilter.sharedMesh = _mesh;
	}
	
	private class Arm
	{
		public Collider RayCollider;
		
		/// <summary>
		/// The default sizes fit a Resolution of 0. The list getters return new copies of these
		/// arrays.
		/// </summary>
		private Vector3[] _vertices = new Vector3[5];
		public List<Vector3> Vertices
		{
			get
			{
				return new List<Vector3>(_vertices);
			}
		}

		private int[] _triangles = new int[9];
		public List<int> Triangles
		{
			get
			{
				return new List<int>(_triangles);
			}
		}
		
		private Color[] _colors = new Color[5];
		public List<Color> Colors
		{
			get
			{
				return new List<Color>(_colors);
			}
		}
		
		public int Resolution;
		public Vector3 CenterPoint;
		public float LeftAngle;
		public float RightAngle;
        public Color StartColor;
        public Color EndColor;
        public float CenterSize;
            
        public float SpreadAngle;
        
        private int _oldResolution = -9999;
        private int _trueResolution = 2;
		
		public void Create(Transform transform)
		{
			if (_oldResolution != Resolution)
			{
					// At least two outer points are always used. A Resolution of 3 gives 5 outer
					// points, 8 vertices and 18 triangle indices. A negative Resolution falls back
					// to 2.
					_trueResolution = Mathf.Max(2, (2 + Resolution));
					_vertices = new Vector3[_trueResolution + 3];
					_triangles = new int[3 + (_trueResolution * 3)];
					_colors = new Color[_trueResolution + 3];
			}
			
			Vector3 rightAngleVector = (Quaternion.AngleAxis(RightAngle, transform.forward) * transform.right).normalized;
			Vector3 leftAngleVector = (Quaternion.AngleAxis(LeftAngle, transform.forward) * transform.right).normalized;

			// Spread pulls the outer edge in from both wedge sides. For example, a right angle of
			// -15, a left angle of 15 and a spread of 8 give angle1 = -7 and angle2 = 7. At a true
			// resolution of 2, the delta is -14 and the outer points lie at 7 and -7 degrees.
			float angle1 = RightAngle + SpreadAngle;
			float angle2 = LeftAngle - SpreadAngle;
			
			float deltaAngle = (angle1 - angle2) / (_trueResolution - 1);

            _vertices[0] = CenterPoint;
            _vertices[1] = CenterPoint + rightAngleVector * CenterSize;
            _vertices[2] = CenterPoint + leftAngleVector * CenterSize;

            RaycastHit hit = new RaycastHit();
            
            for (int ii = 3; ii < _vertices.Length; ++ii)
            {
            	_vertices[ii] = CenterPoint;
            	int iii = ii - 3;
	            
            	// Each ray starts 999 units out and casts back toward the centre, so it finds the
            	// collider's outermost surface in that direction. On a miss, the point stays at
            	// CenterPoint.
            	float distance = 999;
	            Vector3 newPoint = (Quaternion.AngleAxis((angle2 + (deltaAngle * (iii))), transform.forward) * transform.right).normalized;
		        
				Vector3 lengthenedPoint = _vertices[0] + (newPoint * distance);					
				Ray ray = new Ray(lengthenedPoint, -newPoint);
				
		        if (RayCollider.Raycast(ray, out hit, distance))
		        {
		            _vertices[ii] = hit.point;
		        }
            }

            // The centre and the two inner points take StartColor and the outer points take
            // EndColor, so the vertex colours blend from one to the other along each ray.
            _colors[0] = StartColor;
            _colors[1] = StartColor;
            _colors[2] = StartColor;
            
            for (int ii = 3; ii < _colors.Length; ++ii)
            {
		        _colors[ii] = EndColor;
            }
     
            // The first triangle joins the centre to the two inner points. The loop then fans
            // triangles from inner vertex 2 across each pair of neighbouring outer points.
            _triangles[0] = 0;
            _triangles[1] = 2;
            _triangles[2] = 1;
            
            for (int ii = 1; ii < _trueResolution; ++ii)
            {
		        _triangles[ii * 3] = 2;
        	    _triangles[ii * 3 + 2] = ii - 1 + 3;
            	_triangles[ii * 3 + 1] = ii - 1 + 4;	
            }
            
            // The last triangle joins both inner points to the last outer point.
            _triangles[_triangles.Length - 3] = 1;
            _triangles[_triangles.Length - 2] = 2;
            _triangles[_triangles.Length - 1] = _vertices.Length - 1;
		}
	}
}
