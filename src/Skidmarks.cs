using UnityEngine;

[System.Serializable]
public class Skidmarks : MonoBehaviour
{
	public int maxMarks = 1024;			//size of the ring of marks; the oldest mark is reused when it is full
	public float markWidth = 1.5F;		//width of a mark

	private markSection[] skidmarks;
	private int nextIndex = 0;			//ring slot the next mark is written to
	private int numMarks = 0;			//slots in use, up to maxMarks
	private bool updated = false;		//marks were added since the mesh was last built
	private Mesh mesh;

	public void Awake(){
		skidmarks = new markSection[maxMarks];
		for(int i = 0; i < maxMarks; i++){
			skidmarks[i] = new markSection();
		}
		// The vertices are world positions, so this object is expected at the origin without
		// rotation or scale, like the trail object of FlameTrail.
		MeshFilter mf = (MeshFilter)GetComponent(typeof(MeshFilter));
		mesh = mf.mesh;
	}

	/// <summary>
	/// Stores a mark and returns its index. lastIndex is the index returned for the previous mark
	/// of the same strip, or -1 to start a new strip.
	/// </summary>
	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex){
		int index = nextIndex;
		markSection curr = skidmarks[index];
		curr.pos = pos;
		curr.normal = normal;
		curr.intensity = intensity;
		curr.lastIndex = lastIndex;
		if(lastIndex != -1){
			// The edges lie across the direction from the last mark, in the ground plane given by
			// the normal.
			markSection last = skidmarks[lastIndex];
			Vector3 dir = curr.pos - last.pos;
			Vector3 xDir = Vector3.Cross(dir, normal).normalized;
			curr.posl = curr.pos + xDir * (markWidth * 0.5F);
			curr.posr = curr.pos - xDir * (markWidth * 0.5F);
		}
		nextIndex = (nextIndex + 1) % maxMarks;
		if(numMarks < maxMarks) numMarks++;
		updated = true;
		return index;
	}

	public void LateUpdate(){
		if(!updated) return;
		updated = false;

		int quads = 0;
		for(int i = 0; i < numMarks; i++){
			if(isLinked(i)) quads++;
		}

		Vector3[] vertices = new Vector3[quads * 4];
		Color[] colors = new Color[quads * 4];
		Vector2[] uvs = new Vector2[quads * 4];
		int[] triangles = new int[quads * 6];
		int q = 0;
		for(int i = 0; i < numMarks; i++){
			if(!isLinked(i)) continue;
			markSection curr = skidmarks[i];
			markSection last = skidmarks[curr.lastIndex];
			// The first mark of a strip has no edges, so the strip starts in a point.
			Vector3 lastl = last.lastIndex == -1 ? last.pos : last.posl;
			Vector3 lastr = last.lastIndex == -1 ? last.pos : last.posr;
			int v = q * 4;
			vertices[v] = lastl;
			vertices[v + 1] = lastr;
			vertices[v + 2] = curr.posl;
			vertices[v + 3] = curr.posr;
			Color color = new Color(1, 1, 1, curr.intensity);
			colors[v] = colors[v + 1] = colors[v + 2] = colors[v + 3] = color;
			uvs[v] = new Vector2(0, 0);
			uvs[v + 1] = new Vector2(1, 0);
			uvs[v + 2] = new Vector2(0, 1);
			uvs[v + 3] = new Vector2(1, 1);
			// Clockwise when seen from the side the normal points to.
			triangles[q * 6] = v;
			triangles[q * 6 + 1] = v + 2;
			triangles[q * 6 + 2] = v + 1;
			triangles[q * 6 + 3] = v + 1;
			triangles[q * 6 + 4] = v + 2;
			triangles[q * 6 + 5] = v + 3;
			q++;
		}

		mesh.Clear();
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.uv = uvs;
		mesh.triangles = triangles;
	}

	/// <summary>
	/// True when the mark follows another one that is still in the ring. A previous mark whose slot
	/// was reused after this mark was written is newer than this mark, so the link is dropped.
	/// </summary>
	private bool isLinked(int index){
		int lastIndex = skidmarks[index].lastIndex;
		if(lastIndex == -1) return false;
		return age(lastIndex) > age(index);
	}

	// 0 for the newest mark, counting up to the oldest.
	private int age(int index){
		return (nextIndex - 1 - index + maxMarks) % maxMarks;
	}
}
