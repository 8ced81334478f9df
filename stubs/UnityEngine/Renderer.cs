// Part of the engine stand-in: a renderer holds its materials and flags; nothing is drawn.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// Corners of the unit quad used for bounds when there is no mesh.
		private static readonly Vector3[] _unitQuad =
		{
			new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f)
		};

		// The renderer each material instance belongs to; static, so a copy of a renderer owns none of them.
		private static readonly ConditionalWeakTable<Material, Renderer> _owners = new ConditionalWeakTable<Material, Renderer>();

		private Material[] _materials = new Material[1];

		public Renderer()
		{
			enabled = true;
		}

		public bool enabled { get; set; }

		public bool isVisible
		{
			get { return enabled && gameObject != null && gameObject.activeInHierarchy; }
		}

		// World box around the mesh of the MeshFilter beside it, or around a unit quad.
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Vector3[] points = filter != null && filter.sharedMesh != null && filter.sharedMesh.vertices.Length > 0
					? filter.sharedMesh.vertices : _unitQuad;
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
				Vector3 max = -min;
				foreach (Vector3 point in points)
				{
					Vector3 p = transform.TransformPoint(point);
					min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
					max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
				}
				Bounds result = new Bounds();
				result.center = (min + max) * 0.5f;
				result.extents = (max - min) * 0.5f;
				return result;
			}
		}

		public Material sharedMaterial
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set
			{
				if (_materials.Length == 0)
					_materials = new Material[1];
				_materials[0] = value;
			}
		}

		// The first read gives this renderer its own copy of the shared material (a new one when there is
		// none); a material set here becomes this renderer's own.
		public Material material
		{
			get { return materials[0]; }
			set
			{
				sharedMaterial = value;
				if (value != null)
					_owners.AddOrUpdate(value, this);
			}
		}

		public Material[] materials
		{
			get
			{
				if (_materials.Length == 0)
					_materials = new Material[1];
				for (int i = 0; i < _materials.Length; i++)
				{
					Renderer owner;
					if (_materials[i] != null && _owners.TryGetValue(_materials[i], out owner) && owner == this)
						continue;
					_materials[i] = _materials[i] != null ? new Material(_materials[i]) : new Material();
					_owners.AddOrUpdate(_materials[i], this);
				}
				return (Material[])_materials.Clone();
			}
			set { _materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}
	}
}
