// The example host: Unity's part and no more. It builds the scene, runs the engine loop and reads
// commands from standard input, one a line.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Every frame the host runs, through Start, Touch or the frames command, advances by this
	/// fixed sixtieth of a second.
	/// </summary>
	const float frame = 1f / 60f;

	public static void Main()
	{
		// The invariant culture makes float.Parse, int.Parse and Convert read "1.5" with a dot on
		// any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Start();
		string line;
		// Reading stops at the end of input, where ReadLine returns null, or as soon as a command
		// sets Engine.quit.
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			Execute(line);
		}
		Engine.Quit();
	}

	/// <summary>The scene loads and its first frame runs.</summary>
	public static void Start()
	{
		Scene.Build();
		Engine.Load();
		Engine.Step(frame);
	}

	public static void Execute(string line)
	{
		// Runs of spaces collapse, so "tap   Play" is two words; a blank line yields no words and
		// does nothing.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		// The second word names an object for most commands, but for frames it is a count and for
		// touch a coordinate, so those two skip the missing-object check.
		GameObject obj = words.Length > 1 ? Find(words[1]) : null;
		if (words.Length > 1 && obj == null && words[0] != "frames" && words[0] != "touch")
		{
			Console.WriteLine("no object " + words[1]);
			return;
		}
		switch (words[0])
		{
			// A tap takes two frames at the object's point: Began, then Ended.
			case "tap": Touch(Point(obj), Point(obj), TouchPhase.Began, TouchPhase.Ended); break;
			// A slide begins at the object's point, then moves and ends 3 units lower, since Touch
			// uses start only for the first phase.
			case "slide": Touch(Point(obj), Point(obj) + new Vector3(0, -3), TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended); break;
			// Canceled makes InputManager call OnTouchExit on the focused input and clear its
			// focus, with no touch-up.
			case "cancel": Touch(Point(obj), Point(obj), TouchPhase.Began, TouchPhase.Canceled); break;
			case "touch":
				// touch takes world coordinates, so "touch 2 -1.5" presses at (2, -1.5).
				Vector3 point = new Vector3(float.Parse(words[1]), float.Parse(words[2]));
				Touch(point, point, TouchPhase.Began, TouchPhase.Ended);
				break;
			case "frames":
				// "frames 30" runs up to 30 steps and stops early once Engine.quit is set; a zero
				// or negative count runs none.
				for (int i = int.Parse(words[1]); i > 0 && !Engine.quit; i--) Engine.Step(frame);
				break;
			case "send": obj.SendMessage(words[2]); break;
			case "set": Set(obj, words[2], words[3]); break;
			case "show": Show(obj); break;
			default: Console.WriteLine("unknown command " + words[0]); break;
		}
	}

	/// <summary>The object of that name, an active one first.</summary>
	public static GameObject Find(string name)
	{
		// With duplicate names, such as each rider's Mouth, the first active object wins, then the
		// first of any state; the result is null when none matches.
		return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy) ?? Engine.objects.FirstOrDefault(o => o.name == name);
	}

	public static Vector3 Point(GameObject obj)
	{
		// The press lands on the collider's centre: the transform's position plus the collider
		// offset, or the position alone when there is no collider.
		Collider2D box = obj.GetComponent<Collider2D>();
		return obj.transform.position + (box == null ? Vector3.zero : (Vector3)box.offset);
	}

	/// <summary>One touch through its phases, a frame each: the first at start, the rest at end.</summary>
	public static void Touch(Vector3 start, Vector3 end, params TouchPhase[] phases)
	{
		for (int i = 0; i < phases.Length; i++)
		{
			Camera camera = Camera.main;
			// Offsets are taken from the camera, whose position is the centre of the screen.
			Vector3 world = (i == 0 ? start : end) - camera.transform.position;
			// Pixels per world unit for the orthographic camera: pixelHeight 600 and
			// orthographicSize 5 give 60, so with aspect 16/9 a point 2 units right of the camera
			// lands at x = 120 + 533.3 = 653.3.
			float pixels = camera.pixelHeight / (2f * camera.orthographicSize);
			Vector2 screen = new Vector2(world.x * pixels + camera.pixelHeight * camera.aspect / 2f, world.y * pixels + camera.pixelHeight / 2f);
			// One touch per frame, then a step, so InputManager.Update sees each phase in its own
			// frame.
			Input.touches = new[] { new UnityEngine.Touch { position = screen, phase = phases[i] } };
			Engine.Step(frame);
		}
		// Cleared afterwards, or later frames would read the last phase again.
		Input.touches = new UnityEngine.Touch[0];
	}

	static void Set(GameObject obj, string path, string text)
	{
		// The path is Component.member: the component is the first whose type name equals the part
		// before the dot, and a field of that name is used ahead of a property.
		string[] parts = path.Split('.');
		Component component = obj.GetComponents<Component>().First(c => c.GetType().Name == parts[0]);
		FieldInfo field = component.GetType().GetField(parts[1]);
		PropertyInfo property = component.GetType().GetProperty(parts[1]);
		Type type = field != null ? field.FieldType : property.PropertyType;
		object value;
		if (type.IsEnum)
		{
			value = Enum.Parse(type, text);
		}
		else if (type == typeof(Vector2) || type == typeof(Vector3))
		{
			// Vectors are written "x,y" or "x,y,z"; "1.5,2" becomes (1.5, 2, 0), and a Vector2
			// target drops z.
			float[] v = text.Split(',').Select(float.Parse).ToArray();
			Vector3 vector = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
			value = type == typeof(Vector2) ? (object)(Vector2)vector : vector;
		}
		else
		{
			// Other types, such as numbers and bools, go through Convert.ChangeType under the
			// invariant culture set in Main.
			value = Convert.ChangeType(text, type);
		}
		if (field != null) field.SetValue(component, value); else property.SetValue(component, value);
	}

	static void Show(GameObject obj)
	{
		Console.WriteLine(obj.name + (obj.activeInHierarchy ? " (active)" : " (inactive)"));
		foreach (Component component in obj.GetComponents<Component>())
		{
			// Prints each public instance field and each property without index parameters, one
			// line each as Type.member = value.
			foreach (MemberInfo member in component.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
			{
				// Members declared on Component or UnityEngine.Object themselves are left out, so
				// only each component type's own members and those of its other bases show.
				if (member.DeclaringType == typeof(Component) || member.DeclaringType == typeof(UnityEngine.Object)) continue;
				object value;
				if (member is FieldInfo field) value = field.GetValue(component);
				else if (member is PropertyInfo property && property.GetIndexParameters().Length == 0) value = property.GetValue(component);
				else continue;
				Console.WriteLine(component.GetType().Name + "." + member.Name + " = " + Format(value));
			}
		}
	}

	static string Format(object value)
	{
		// Unity objects print by name, which is how the scene's blank sprites and clips are told
		// apart.
		if (value is UnityEngine.Object unity) return unity.name;
		// Strings are enumerable too and would otherwise print as a list of characters; other
		// collections print recursively, such as "[Water0, Water1]".
		if (value is IEnumerable items && !(value is string)) return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";
		return value == null ? "null" : value.ToString();
	}
}
