/*
 * Draws a camera-facing strip mesh behind the object on a separate Trail object that OnEnable
 * creates and OnDisable destroys. Each Update refills the Point list while emitting, lays the
 * points in a straight line back along the forward axis and drops those past lifeTime. It then
 * rebuilds the mesh with two vertices per point and two triangles per segment.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Point{
	public float timeCreated=0.0F;
	public Vector3 position;
	public bool lineBreak=false;
}

[System.Serializable] 
public class FlameTrail : MonoBehaviour
{
		public Array points= new Array();			//array of Points
		public bool emit=true;						//emit trail?
		public Material material;					//material of trail
		public float lifeTime=0.1F;				//lifetime of single point
		public float size=3;						//size of trail
		public Color color=Color.white;				//colour of trail
		public float length=2;						//length of single trail section
		public float positionFix=1;			//position fix, to anchor trail on car
		public float positionFixY=0;
		public float uvLengthScale=0.02F;	//UV tiles over trail's length
	
		private GameObject o;
		
		public void Start(){
			if (o) return; // OnEnable, which runs first, has made it
			o = new GameObject("Trail");
			o.transform.parent = null;
			o.transform.position = Vector3.zero;
			o.transform.rotation = Quaternion.identity;
			o.transform.localScale = Vector3.one;
		
			o.AddComponent (typeof(MeshFilter));
			o.AddComponent (typeof(MeshRenderer));
		
			o.renderer.material = material;
		}
		
		public void OnEnable(){ //create new object on enable
			// Unparented with an identity transform, so mesh vertices can be written directly in
			// world space.
			o = new GameObject("Trail");
			o.transform.parent = null;
			o.transform.position = Vector3.zero;
			o.transform.rotation = Quaternion.identity;
			o.transform.localScale = Vector3.one;
		
			o.AddComponent (typeof(MeshFilter));
			o.AddComponent (typeof(MeshRenderer));
		
			o.renderer.material = material;
		}
		
		public void OnDisable(){ Destroy(this.o); }//destroy when disabling
		
		public void Update(){
			if(this.emit){
				var distance=0.0F;
				while(points.length<10){
					var point= new Point();
					points.Add(point);
					point.position = transform.position;
					// Staggers creation times 0.1 s apart into the future, so a fresh batch of ten
					// expires one point at a time from index 0.
					point.timeCreated = Time.time + distance;
					distance = (distance+0.1F);
				}
			}
			
			
			var meshRenderer= ((MeshRenderer) o.GetComponent (typeof(MeshRenderer)));
			if(points.length<3) {
				meshRenderer.enabled=false;
			}//make sure we got required number of points
			else {
				meshRenderer.enabled=true;
			
				var direction =    transform.TransformDirection(Vector3.forward);
				var directionUp=   transform.TransformDirection(Vector3.up);
				Point pt= null;
				var i = 0;
				for(; i<points.length; i+=1){
					pt = (Point) points[i];
					// The last point sits positionFix behind the object and each earlier one sits
					// length further back, so ten points at length 2 span 18 units.
					pt.position = transform.position - direction*positionFix + (i-points.length+1)*direction*length + positionFixY*directionUp;
				}//update points' positions
							
				i = 0;
				while(i<points.length){
					Point pti = (Point) points[i];
					// RemoveAt shifts later points down, so i only advances when nothing was
					// removed.
					if (Time.time - pti.timeCreated > this.lifeTime){
						points.RemoveAt(i);
					}//remove points over their life time
					else {
						i+=1;
					}
				}
				
				if(points.length>1){
					var vertices = new Vector3[points.length*2];
					var uvs = new Vector2[points.length*2];
					var triangles=new int[(points.length-1)*6];
					var colors = new Color[points.length*2];
					i =0;
					var sz= this.size;
			
					//generate mesh 
					foreach(Point pti in points){
						Point pt2; Vector3 dir;
						// The first point has no predecessor, so its direction is taken from the
						// next point.
						if(i==0){ pt2= (Point) points[i+1]; dir = pti.position - pt2.position; }
						else { pt2= (Point) points[i-1]; dir = pti.position - pt2.position; }
						var viewPos = Camera.main.transform.position - pti.position;
						// Perpendicular to both the segment and the view direction, which turns
						// the strip to face the main camera.
						var normal  = Vector3.Cross(dir, viewPos).normalized;
						vertices[i*2] = pti.position + normal*(sz*0.5F);
						vertices[i*2+1] = pti.position + -normal*(sz*0.5F);
						colors[i*2] = colors[i*2+1] = this.color;
						var uvLen= 0.7F/this.points.length;
						// U falls from 1 by 0.7/count per point; ten points give 1, 0.93 and so on
						// down to 0.37.
						uvs[i*2] = new Vector2(1-uvLen*i, 0);
						uvs[i*2+1] = new Vector2(1-uvLen*i, 1);
						if(i>0){
							pt2 = (Point) points[i-1];
							// Triangles joining point i-1 to point i are written only when the
							// earlier point has no lineBreak.
							if(pt2.lineBreak==false){
								triangles[(i-1)*6]= i*2-2;
								triangles[(i-1)*6+1] = i*2-1;
								triangles[(i-1)*6+2] = i*2;
								triangles[(i-1)*6+3] = i*2+1;
								triangles[(i-1)*6+4] = i*2;
								triangles[(i-1)*6+5] = i*2-1;
							}
						}
						// Width grows with index: size 3 gives 3 at the first point and 30 at the
						// tenth.
						sz+=this.size;
						i+=1;
					}
					//apply new mesh
					var mf = (MeshFilter) o.GetComponent (typeof(MeshFilter));
					var mesh= mf.mesh;
					mesh.Clear();
					mesh.vertices = vertices;
					mesh.colors = colors;
					mesh.uv = uvs;
					mesh.triangles = triangles;
				}
			}
		}
}
