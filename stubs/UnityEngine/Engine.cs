// Stand-in for the part of the Unity engine that loads scenes and runs frames; the host program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FRAME_TIME = 0.02f;

		private static List<string> sceneNames = new List<string>();
		private static List<Action> sceneBuilders = new List<Action>();
		private static List<GameObject> objects = new List<GameObject>();
		private static List<Behaviour> behaviours = new List<Behaviour>();
		private static List<Behaviour> waking = null;
		private static List<Coroutine> coroutines = new List<Coroutine>();
		private static List<Invocation> invocations = new List<Invocation>();
		private static List<Destruction> destructions = new List<Destruction>();
		private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
		private static int pendingLevel = -1;

		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static float gameTime;
		internal static float fixedTime;
		internal static float levelLoadTime;
		internal static bool inFixedStep;

		public static bool quit;

		private class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		private class Destruction
		{
			public Object target;
			public float time;
		}

		// The first registered scene is level 0.
		public static void RegisterScene(string name, Action builder)
		{
			sceneNames.Add(name);
			sceneBuilders.Add(builder);
		}

		public static string[] SceneNames
		{
			get { return sceneNames.ToArray(); }
		}

		// Loads a scene now: used for the first scene, and by LoadLevel at the end of a frame.
		public static void LoadScene(int index)
		{
			// Every object is destroyed here and none is kept across the load, unlike Unity, which
			// keeps objects passed to DontDestroyOnLoad.
			foreach (GameObject go in objects.ToArray())
				destroyNow(go);
			clearScene();
			Application.loadedLevel = index;
			levelLoadTime = gameTime;
			waking = new List<Behaviour>();
			sceneBuilders[index]();
			List<Behaviour> woken = waking;
			waking = null;
			foreach (Behaviour b in woken)
				wake(b);
			Application.isLoadingLevel = false;
		}

		internal static void requestLoad(int index)
		{
			if (index < 0 || index >= sceneBuilders.Count)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLevel = index;
			Application.isLoadingLevel = true;
		}

		internal static int sceneIndex(string name)
		{
			return sceneNames.IndexOf(name);
		}

		private static void clearScene()
		{
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invocations.Clear();
			destructions.Clear();
			overlaps.Clear();
			waitingForActive.Clear();
		}

		// Forgets the scenes and all state, for a new start in the same process.
		public static void Reset()
		{
			sceneNames.Clear();
			sceneBuilders.Clear();
			clearScene();
			keysDown.Clear();
			keysHeld.Clear();
			axes.Clear();
			pendingLevel = -1;
			quit = false;
			Time.timeScale = 1;
			Application.isLoadingLevel = false;
		}

		// True while a coroutine waits for a WWW download.
		public static bool Downloading
		{
			get { return coroutines.Exists(c => c.routine.Current is WWW www && !www.isDone); }
		}

		// Input through the stand-in: a key pressed for the next frame, and held axes and buttons (a button is an axis that is not 0).
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
			keysHeld.Add(key);
		}

		public static void SetAxis(string name, float value)
		{
			axes[name] = value;
		}

		public static void Frame()
		{
			gameTime += FRAME_TIME * Time.timeScale;
			foreach (Behaviour b in behaviours.ToArray())
				if (b.isActiveAndEnabled)
					start(b);
			while (Time.timeScale > 0 && fixedTime + Time.fixedDeltaTime <= gameTime + 0.0001f)
			{
				inFixedStep = true;
				callAll("FixedUpdate");
				physicsStep();
				inFixedStep = false;
				fixedTime += Time.fixedDeltaTime;
			}
			callAll("Update");
			foreach (Invocation invocation in invocations.ToArray())
				if (invocation.time <= gameTime)
				{
					invocations.Remove(invocation);
					if (invocation.target)
						sendMessage(invocation.target, invocation.method, null);
				}
			// Here a coroutine that yields anything but an unfinished WWW resumes the next frame,
			// so WaitForSeconds and a yielded nested coroutine wait only one frame. Unity waits
			// out the time or the nested routine.
			foreach (Coroutine coroutine in coroutines.ToArray())
				if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
					coroutines.Remove(coroutine);
				else if (!(coroutine.routine.Current is WWW www && !www.isDone))
					stepCoroutine(coroutine);
			callAll("LateUpdate");
			GUIRecorder.BeginPass();
			// Here OnGUI runs once per frame, while Unity calls it once per GUI event, with at
			// least a layout pass and a repaint pass each frame.
			foreach (Behaviour b in behaviours.ToArray())
				if (b.isActiveAndEnabled && findMethod(b.GetType(), "OnGUI") != null)
				{
					GUIRecorder.BeginScript();
					sendMessage(b, "OnGUI", null);
				}
			GUIRecorder.EndPass();
			keysDown.Clear();
			keysHeld.Clear();
			foreach (Destruction destruction in destructions.ToArray())
				if (destruction.time <= gameTime)
				{
					destructions.Remove(destruction);
					destroyNow(destruction.target);
				}
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadScene(level);
			}
		}

		// A behaviour added during this frame (in another's Start, say) gets its Start before its first update.
		private static void callAll(string method)
		{
			foreach (Behaviour b in behaviours.ToArray())
				if (b.isActiveAndEnabled)
				{
					start(b);
					sendMessage(b, method, null);
				}
		}

		private static void start(Behaviour b)
		{
			if (b.started)
				return;
			b.started = true;
			sendMessage(b, "Start", null);
		}

		// Calls a message method (private ones too) on one behaviour, if it has it; a parameterless method takes no argument.
		public static object sendMessage(Component target, string method, object argument)
		{
			MethodInfo info = findMethod(target.GetType(), method);
			if (info == null)
				return null;
			object[] args = info.GetParameters().Length == 0 ? null : new object[] { argument };
			try
			{
				return info.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		// Sends a message to every enabled behaviour of an object, as the physics engine does with collisions.
		public static void SendMessageToObject(GameObject target, string method, object argument)
		{
			foreach (Component c in target.components.ToArray())
				if (c is Behaviour b && b.isActiveAndEnabled)
					sendMessage(b, method, argument);
		}

		private static MethodInfo findMethod(Type type, string method)
		{
			string key = type.FullName + ":" + method;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == method && m.GetParameters().Length <= 1)
					{
						found = m;
						break;
					}
			methods[key] = found;
			return found;
		}

		// Takes an object out of the scene so that it serves only as an original for Instantiate, as a prefab does.
		public static void MakePrefab(GameObject go)
		{
			objects.Remove(go);
			foreach (Component c in go.components)
				if (c is Behaviour b)
				{
					behaviours.Remove(b);
					if (waking != null)
						waking.Remove(b);
				}
			foreach (Transform child in go.transform.children)
				MakePrefab(child.gameObject);
		}

		internal static void addObject(GameObject go)
		{
			objects.Add(go);
		}

		internal static IEnumerable<GameObject> liveObjects()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed)
					yield return go;
		}

		internal static void addComponent(Component component)
		{
			Behaviour b = component as Behaviour;
			if (b == null)
				return;
			behaviours.Add(b);
			if (waking != null)
				waking.Add(b);
			else
				wake(b);
		}

		private static void wake(Behaviour b)
		{
			if (b.destroyed || b.awoken || !b.owner.activeInHierarchy)
			{
				if (!b.awoken && !b.destroyed)
					waitingForActive.Add(b);
				return;
			}
			b.awoken = true;
			sendMessage(b, "Awake", null);
			b.updateEnabledState();
		}

		private static List<Behaviour> waitingForActive = new List<Behaviour>();

		internal static void objectActivated()
		{
			foreach (Behaviour b in waitingForActive.ToArray())
				if (b.owner.activeInHierarchy)
				{
					waitingForActive.Remove(b);
					wake(b);
				}
		}

		internal static Object instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component c ? c.gameObject : (GameObject)original;
			List<Behaviour> outer = waking;
			waking = new List<Behaviour>();
			GameObject clone = cloneObject(source, null);
			if (position.HasValue)
				clone.transform.position = position.Value;
			if (rotation.HasValue)
				clone.transform.rotation = rotation.Value;
			List<Behaviour> woken = waking;
			waking = outer;
			foreach (Behaviour b in woken)
				if (waking != null)
					waking.Add(b);
				else
					wake(b);
			if (original is Component)
				return clone.components[source.components.IndexOf((Component)original)];
			return clone;
		}

		// Copies an object's components field by field; references to the source's own objects and components point at their copies.
		private static GameObject cloneObject(GameObject source, Dictionary<Object, Object> map)
		{
			bool top = map == null;
			if (top)
				map = new Dictionary<Object, Object>();
			GameObject clone = new GameObject(source.name + (top ? "(Clone)" : ""));
			clone.active = source.active;
			clone.tag = source.tag;
			clone.layer = source.layer;
			map[source] = clone;
			map[source.transform] = clone.transform;
			List<Component> copies = new List<Component>();
			foreach (Component c in source.components)
				if (!(c is Transform))
				{
					Component copy = clone.AddComponent(c.GetType());
					map[c] = copy;
					copies.Add(c);
				}
			foreach (Transform child in source.transform.children.ToArray())
			{
				GameObject childClone = cloneObject(child.gameObject, map);
				childClone.transform.parent = clone.transform;
				childClone.transform.localPosition = child.localPosition;
				childClone.transform.localRotation = child.localRotation;
				childClone.transform.localScale = child.localScale;
			}
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			if (top)
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component from && !(from is Transform))
						copyFields(from, (Component)pair.Value, map);
			return clone;
		}

		private static void copyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			// All instance fields are copied, including private and NonSerialized ones, and arrays
			// and lists stay shared with the original. Unity's Instantiate copies only serialized
			// fields and gives the clone its own arrays and lists.
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.DeclaringType.Assembly == typeof(Object).Assembly && (field.Name == "owner" || field.Name == "awoken" || field.Name == "live" || field.Name == "started"))
						continue;
					object value = field.GetValue(from);
					Object mapped;
					if (value is Object o && map.TryGetValue(o, out mapped))
						value = mapped;
					field.SetValue(to, value);
				}
		}

		internal static void destroy(Object target, float delay)
		{
			if (ReferenceEquals(target, null))
				return;
			destructions.Add(new Destruction { target = target, time = gameTime + delay });
		}

		private static void destroyNow(Object target)
		{
			if (target.destroyed)
				return;
			if (target is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray())
					destroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					destroyComponent(c);
				go.destroyed = true;
				objects.Remove(go);
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
			}
			else if (target is Transform t)
				destroyNow(t.gameObject);
			else if (target is Component c)
			{
				destroyComponent(c);
				c.owner.components.Remove(c);
			}
			else
				target.destroyed = true;
		}

		private static void destroyComponent(Component c)
		{
			if (c is Behaviour b && b.live)
			{
				b.live = false;
				sendMessage(b, "OnDisable", null);
			}
			if (c is Behaviour woken && woken.awoken)
				sendMessage(woken, "OnDestroy", null);
			c.destroyed = true;
			behaviours.Remove(c as Behaviour);
			if (c is Collider col)
				overlaps.RemoveWhere(pair => ReferenceEquals(pair.Item1, col) || ReferenceEquals(pair.Item2, col));
		}

		internal static void invoke(MonoBehaviour target, string method, float delay)
		{
			invocations.Add(new Invocation { target = target, method = method, time = gameTime + delay });
		}

		// A coroutine runs to its first yield at once, then one step a frame; a yielded WWW holds it until the download is done.
		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
			if (routine != null && routine.MoveNext())
				coroutines.Add(coroutine);
			return coroutine;
		}

		private static void stepCoroutine(Coroutine coroutine)
		{
			if (!coroutine.routine.MoveNext())
				coroutines.Remove(coroutine);
		}

		// The plain physics step: forces change the velocities, velocities move the bodies, and a body's collider entering a trigger sends OnTriggerEnter to both objects.
		private static void physicsStep()
		{
			float dt = Time.fixedDeltaTime;
			List<Rigidbody> bodies = new List<Rigidbody>();
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in liveObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
				{
					if (c is Rigidbody rb)
						bodies.Add(rb);
					if (c is Collider col && col.enabled)
						colliders.Add(col);
				}
			}
			foreach (Rigidbody rb in bodies)
				rb.step(dt);
			foreach (Rigidbody rb in bodies)
			{
				Collider own = rb.GetComponent<Collider>();
				// Here only a body with a solid collider of its own sets off triggers; Unity also
				// reports a trigger that carries the Rigidbody meeting a static collider.
				if (own == null || own.isTrigger)
					continue;
				foreach (Collider trigger in colliders)
				{
					if (!trigger.isTrigger || trigger.gameObject == rb.gameObject)
						continue;
					// Colliders count as spheres of their radius around the transform position,
					// and only entry is sent, whereas Unity also sends OnTriggerStay and
					// OnTriggerExit.
					bool inside = Vector3.Distance(own.transform.position, trigger.transform.position) <= own.radius + trigger.radius;
					if (inside && overlaps.Add((own, trigger)))
					{
						SendMessageToObject(rb.gameObject, "OnTriggerEnter", trigger);
						SendMessageToObject(trigger.gameObject, "OnTriggerEnter", own);
					}
					else if (!inside)
						overlaps.Remove((own, trigger));
				}
			}
		}
	}
}
