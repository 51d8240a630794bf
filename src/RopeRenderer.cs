using System;
using UnityEngine;

[System.Serializable]
public class RopeRenderer : MonoBehaviour
{
	/// <summary>
	/// Start resizes this to four entries, and LateUpdate copies nodes[0] to nodes[3] into it. So
	/// nodes needs at least four transforms.
	/// </summary>
	public Vector3[] points = new Vector3[] { new Vector3(0f, 0f, 0f) };
	public Transform[] nodes;
	public float[] diameters = new float[] { 1f };
	public Color[] colors = new Color[] { Color.black };
	public bool simulateInWorldSpace = false;
	public Material material;
	
	private Vector3[] prevPoints;
	public int crossSegments = 4;
	private Vector3[] crossPoints;
	private int lastCrossSegments;
	private CarScript carScript;
	private Mesh mesh;

	// Use this for initialization
	public void Start()
	{
		//					- Adds the MeshFilter to the attached gameObject
		//					- Adds the MeshRenderer to the attached gameObject
		gameObject.AddComponent(typeof(MeshFilter));
		MeshRenderer renderer = (MeshRenderer)gameObject.AddComponent(typeof(MeshRenderer));
		renderer.material = material;
		prevPoints = new Vector3[0];
		carScript = null;
		
		//					- Sets the vertex count to four
		SetVertexCount(4);
		
		//					- Creates a mesh for the attached gameObject
		mesh = new Mesh();
	}
	
	//					The LateUpdate() function is similar to update
	//					It passes the fixed front axle 
	public void LateUpdate()
	{
		//					The points of the mesh are then defined as the points of the fixed front axle and the positions are updated/defined
		//					If there is no car script, the positions are only taken from the nodes
		if (carScript != null)
		{
			FixedJoint joint = (FixedJoint)nodes[0].GetComponent("FixedJoint");
			joint.connectedBody = carScript.myRigidBody;
			points[0] = nodes[0].position;
			points[1] = nodes[1].position;
			points[2] = nodes[2].position;
			points[3] = nodes[3].position;
		}
		else
		{
			points[0] = nodes[0].position;
			points[1] = nodes[1].position;
			points[2] = nodes[2].position;
			points[3] = nodes[3].position;
		}
		
		//					If there are fewer than two points, the renderer is disabled
		if (points == null || points.Length < 2)
		{
			renderer.enabled = false;
		}
		else
		{
			renderer.enabled = true;
			
			//					Checks whether the points have changed since the last rebuild
			bool changed = false;
			// A change in length alone forces a rebuild, and it also keeps the comparison loop
			// from indexing past prevPoints.
			if (prevPoints.Length != points.Length)
			{
				changed = true;
			}
			else
			{
				for (int i = 0; i < points.Length; i++)
				{
					if (points[i] != prevPoints[i])
					{
						changed = true;
						break;
					}
				}
			}
			
			if (changed)
			{
				// A separate copy is kept because SetPoint writes into points in place, and a
				// shared array would hide every change.
				prevPoints = new Vector3[points.Length];
				for (int i = 0; i < points.Length; i++)
				{
					prevPoints[i] = points[i];
				}
				
				// lastCrossSegments starts at 0, so the first rebuild always computes crossPoints.
				// With 4 segments they lie near (1,0), (0,1), (-1,0) and (0,-1).
				if (crossSegments != lastCrossSegments)
				{
					//					The points of the cross-section circle are calculated
					crossPoints = new Vector3[crossSegments];
					float portionOfCircle = 2f * Mathf.PI / crossSegments;
					for (int i = 0; i < crossSegments; i++)
					{
						crossPoints[i] = new Vector3(Mathf.Cos(portionOfCircle * i), Mathf.Sin(portionOfCircle * i), 0f);
					}
					
					//					The segment count used for the cross-section is remembered
					lastCrossSegments = crossSegments;
				}
				
				// Ring j fills vertices j*crossSegments up to j*crossSegments+crossSegments-1, so
				// 4 points and 4 segments give 16 vertices.
				Vector3[] vertices = new Vector3[points.Length * crossSegments];
				
				//					The UV coordinates that are used to mesh the sphere are defined
				Vector2[] UV = new Vector2[points.Length * crossSegments];
				
				//					The mapping of each mesh triangle is defined to the respective mesh of the sphere. 
				int[] tris = new int[points.Length * crossSegments * 6];
				
				//					This defines where on the sphere the "junctions" of the sphere are
				//					These "junctions" are the meshes that separate the current position from the last position when the fixed axle sphere moves
				int[] prevCrossIndexDefs = new int[crossSegments];
				// These hold the vertex indices of the previous and current rings, which the
				// triangle loop joins into quads.
				int[] crossIndexDefs = new int[crossSegments];
								
								
				Quaternion rotation = new Quaternion();
				Vector3 a = new Vector3();
				Vector3 b = new Vector3();
				Vector3 c = new Vector3();
								
				//					c is the first point, converted to local space like the others when the points are in world space
				c = simulateInWorldSpace ? transform.InverseTransformPoint(points[0]) : points[0];
				// b starts equal to c so that the first shift leaves a and b both at the first
				// point.
				b = c;
				
				//					For a single point in points, there are four conditions that are run
				for (int j = 0; j < points.Length; j++)
				{
					//					a takes the old value of b, and b takes the value of c
					a = b;
					b = c;
					
					//					If there is a next point, it is read into c
					//					This prevents reading past the last point
					//					If the points are in world space, they're converted to local space, otherwise, they're passed as is
					if (j < points.Length - 1)
					{
						if (simulateInWorldSpace)
						{
							c = transform.InverseTransformPoint(points[j + 1]);
						}
						else
						{
							c = points[j + 1];
						}
					}
					
					//					Depending on vertex index, the rotation indicated is calculated between two points. 
					//					This means if you've only got two points, a rotation between those points can be calculated. If there are more than two points, the rotation can be then calculated between the points above and below it
					if (j == 0)
					{
						// The first ring faces toward the next point only.
						rotation = Quaternion.FromToRotation(Vector3.forward, c - b);
					}
					else if (j < points.Length - 1)
					{
						// c - b + b - a equals c - a, so an inner ring faces along the line from
						// its previous point to its next one.
						rotation = Quaternion.FromToRotation(Vector3.forward, c - b + b - a);
					}
					else
					{
						// The last ring faces away from the previous point only.
						rotation = Quaternion.FromToRotation(Vector3.forward, b - a);
					}
					
					float currentDiameter = GetDiameter(j);
					
					//					For each point and crossSegment, the vertices are then defined based on the rotation given, the spherical position offset, the diameter values,  and the UVs each point is associated with.
					for (int i = 0; i < crossSegments; i++)
					{
						if (currentDiameter == 0f)
						{
							vertices[j * crossSegments + i] = b;
						}
						vertices[j * crossSegments + i] = b + rotation * crossPoints[i] * currentDiameter;  
						// U runs from 0 to (crossSegments-1)/crossSegments and V from 0 to
						// (n-1)/n, so neither reaches 1.
						UV[j * crossSegments + i] = new Vector2( (0f + i) / (crossSegments), (0f + j) / points.Length );
						// The old indices are saved before being replaced, so afterwards
						// prevCrossIndexDefs holds ring j-1.
						prevCrossIndexDefs[i] = crossIndexDefs[i];
						crossIndexDefs[i] = j * crossSegments + i;
					}

					//					For each cross segment, if there is a previous point, the mesh triangles are calculated
					if (j > 0)
					{

						for (int i = 0; i < crossSegments; i++)
						{							

							// Each quad between ring j-1 and ring j takes six indices. That is two
							// triangles sharing the edge from prev[i+1] to current[i].
							int startIndex = (j * crossSegments + i) * 6;
							//					The next index wraps around at crossSegments
							tris[startIndex] = prevCrossIndexDefs[i];
							// The modulo closes the tube by joining the last segment back to index
							// 0 of each ring.
							tris[startIndex + 1] = prevCrossIndexDefs[(i+1)%crossSegments];
							tris[startIndex + 2] = crossIndexDefs[i];
							tris[startIndex + 3] = tris[startIndex + 2];
							tris[startIndex + 4] = tris[startIndex + 1];
							tris[startIndex + 5] = crossIndexDefs[(i+1)%crossSegments];
													
						}
					}
				}		

				//					The new mesh is constructed with the aforementioned properties.
				mesh.vertices = vertices;
				// Vertices are assigned first, because Unity rejects triangle indices beyond the
				// current vertex count. Normals and bounds are then computed from both.
				mesh.triangles = tris;
				mesh.RecalculateNormals();
				mesh.RecalculateBounds();
				mesh.uv = UV;
				
				
				MeshFilter filter = (MeshFilter) GetComponent(typeof(MeshFilter));
				filter.mesh = mesh;
				
			}
		}
	}
	
	//					This function gets the diameter at a point, interpolating between the given diameters along the rope
	public float GetDiameter(int index)
	{
		// No diameters gives width 1, and a single diameter gives a constant width.
		if (diameters.Length == 0)
		{
			return 1f;
		}
		else if (diameters.Length == 1)
		{
			return diameters[0];
		}
		
		// With 4 points and 2 diameters, index 1 gives percent 0.25 and index2 0.5, which is
		// halfway between the two widths.
		float percent = (0f + index) / points.Length;
		float index2 = percent * diameters.Length;
		int floor = (int)index2;
		
		// On the last entry floor + 1 would be out of range, so that value is returned directly.
		if (floor == index2 || floor >= diameters.Length - 1)
		{
			return diameters[floor];
		}
		return Mathf.Lerp(diameters[floor], diameters[floor + 1], index2 - floor);
	}
	
	//					This function specifies the number of points
	public void SetVertexCount(int count)
	{
		points = new Vector3[count];
	}
	
	//					This function specifies the point in space where the fixed axle actually is, and it's updated per frame
	public void SetPoint(int index, Vector3 point)
	{
		points[index] = point;
	}
	
	//					This function defines the colors of the fixed axle and rope. Redundant if the materials are never used.
	public void SetColors(Color start, Color end)
	{
		colors = new Color[] { start, end };
	}
	
	//					This function specifies the diameter of the sphere that defines the fixed axle when translates
	public void SetWidth(float start, float end)
	{
		// The width then interpolates from start toward end along the rope.
		diameters = new float[] { start, end };
	}
}
