/*
 * Runs the project's scripts outside Unity. LoadScene fills the static scene list with the Maze,
 * data manager and pool objects, then sends Awake and then Start to every active object. Main then
 * passes each standard-input line to Execute until input ends. Execute looks at the first word:
 * dump prints the active roots through Dump, tick sends Update a given number of times with a
 * fixed frame time, and any other word goes to Call. Call finds a component method by reflection
 * and converts the remaining words into its arguments. Any exception is printed as its type and
 * message, so the read loop keeps going.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BRIVONOR;
using UnityEngine;

/// <summary>
/// Does Unity's part: builds the scene as a scene file would hold it, calls Awake and Start, then
/// reads commands a line each: OBJECT.METHOD ARG... (an inspector button), tick N (N frames of
/// Update) and dump (the active objects as a tree).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Invariant culture makes Convert.ChangeType read "1.5" with a dot, and makes Dump print a
        // dot too, whatever the machine's culture is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        LoadScene(args);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    /// <summary>
    /// args: editor COLUMNS ROWS LEVEL, or game LEVEL.
    /// </summary>
    public static void LoadScene(string[] args)
    {
        // Emptying the scene lets LoadScene run twice in one process, as the tests do. Otherwise
        // the old objects would still be found by name and by FindObjectOfType.
        GameObject.scene.Clear();
        GameObject maze = new GameObject("Maze");
        Maze mazeComponent = maze.AddComponent<Maze>();
        maze.AddComponent<BlankMazeGenerator>();
        maze.AddComponent<MazeModer>();
        // In game mode the size comes from the level data in GameManager.Start. In editor mode
        // args[1] and args[2] give column and row, so four arguments are needed.
        if (args[0] == "game")
        {
            maze.AddComponent<GameManager>();
        }
        else
        {
            mazeComponent.column = int.Parse(args[1]);
            mazeComponent.row = int.Parse(args[2]);
        }

        GameObject manager = new GameObject("MazeDataManager");
        // The level is always the last argument: "game 1" gives 1, and "editor 4 3 2" gives 2.
        manager.AddComponent<MazeDataManager>().level = int.Parse(args[args.Length - 1]);
        manager.AddComponent<MazeDesign>();

        // Enum.GetValues yields the ids in value order, 0 to 6, so prefabs[(int)id] is the prefab
        // for id, as PoolingHelper.SpawnObject indexes it.
        GameObject[] prefabs = Enum.GetValues<ObjectPoolID>().Select(id => new GameObject(id.ToString())).ToArray();
        prefabs[(int)ObjectPoolID.Wall].AddComponent<SpriteRenderer>();
        prefabs[(int)ObjectPoolID.MazeRunner].AddComponent<SpriteRenderer>();
        prefabs[(int)ObjectPoolID.Key].AddComponent<KeyScript>();
        prefabs[(int)ObjectPoolID.WallSaw].AddComponent<BaseSaw>();
        prefabs[(int)ObjectPoolID.PathSaw].AddComponent<BaseSaw>();
        // Inactive prefabs get no Awake, Start or Update, and Call cannot find them. Clones copy
        // this state, so they stay inactive until SpawnObject activates them.
        foreach (GameObject prefab in prefabs)
        {
            prefab.SetActive(false);
        }
        new GameObject("PoolingHelper").AddComponent<PoolingHelper>().prefabs = prefabs;

        // Every singleton registers in Awake before any Start asks for an instance.
        SendToActiveObjects("Awake");
        SendToActiveObjects("Start");
    }

    public static void Execute(string line)
    {
        // Runs of spaces collapse, and a blank line gives no words, so it does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (words.Length == 0)
            {
                return;
            }
            if (words[0] == "dump")
            {
                foreach (GameObject root in GameObject.scene.Where(g => g.activeSelf && g.transform.parent == null))
                {
                    Dump(root.transform, "");
                }
            }
            else if (words[0] == "tick")
            {
                // Each frame lasts 0.02 s, so "tick 50" moves the scene on by one second.
                Time.deltaTime = 0.02f;
                // If the count is missing or not a number, this throws; the error is printed
                // below.
                for (int i = 0; i < int.Parse(words[1]); i++)
                {
                    SendToActiveObjects("Update");
                }
            }
            else
            {
                Call(words);
            }
        }
        catch (Exception e)
        {
            // Method.Invoke wraps the called method's own exception in TargetInvocationException,
            // so the inner exception is the one shown.
            Exception error = e is TargetInvocationException ? e.InnerException : e;
            Console.WriteLine(error.GetType().Name + ": " + error.Message);
        }
    }

    private static void SendToActiveObjects(string methodName)
    {
        // The snapshot means objects activated during this pass get the message only on the next
        // send.
        foreach (GameObject gameObject in GameObject.scene.Where(g => g.activeSelf).ToArray())
        {
            gameObject.SendMessage(methodName);
        }
    }

    /// <summary>
    /// Calls the public method on the named object's component that has it; a result is printed.
    /// </summary>
    private static void Call(string[] words)
    {
        // The method name follows the last dot: "MazeCell_2_1.AddDoorHere" gives object
        // "MazeCell_2_1". With no dot, dot is -1, the object name is empty and the whole word is
        // the method name.
        int dot = words[0].LastIndexOf('.');
        string objectName = words[0].Substring(0, Math.Max(dot, 0));
        string methodName = words[0].Substring(dot + 1);
        // The first active object with that name, in creation order, wins.
        GameObject target = GameObject.scene.FirstOrDefault(g => g.activeSelf && g.name == objectName)
            ?? throw new ArgumentException("There is no active object named '" + objectName + "'");
        foreach (Component component in target.components)
        {
            MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == words.Length - 1);
            if (method != null)
            {
                ParameterInfo[] parameters = method.GetParameters();
                object[] values = new object[parameters.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    Type type = parameters[i].ParameterType;
                    // Enum arguments are parsed by member name, such as "Left". Other types go
                    // through Convert.ChangeType, so "false" becomes a bool and "1.5" a float.
                    values[i] = type.IsEnum ? Enum.Parse(type, words[i + 1]) : Convert.ChangeType(words[i + 1], type);
                }
                object result = method.Invoke(component, values);
                // A method that returns null prints an empty line.
                if (method.ReturnType != typeof(void))
                {
                    Console.WriteLine(result);
                }
                return;
            }
        }
        throw new MissingMethodException(objectName + " has no public method " + methodName + " taking " + (words.Length - 1) + " arguments");
    }

    private static void Dump(Transform transform, string indent)
    {
        // Coordinates print with at most three decimals, such as 0.6 or -0.4.
        Console.WriteLine(indent + transform.gameObject.name + " (" + transform.position.x.ToString("0.###") + ", " + transform.position.y.ToString("0.###") + ")");
        // The Transform is skipped because its position is printed above. Every other component
        // lists all its public fields as name=value; properties are not shown.
        foreach (Component component in transform.gameObject.components.Where(c => c != transform))
        {
            string fields = string.Join(" ", component.GetType().GetFields().Select(f => f.Name + "=" + f.GetValue(component)));
            Console.WriteLine(indent + "  " + component.GetType().Name + " " + fields);
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                Dump(transform.GetChild(i), indent + "  ");
            }
        }
    }
}
