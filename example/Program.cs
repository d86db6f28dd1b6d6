// The host's part for the match in src/: it builds the scene (blank placeholders for the art),
// runs frames, delivers the player's presses and shows the board as text. Commands, one a line:
// a square a1 to h8 (one off the board, such as i9, clicks beside it), "undo" and "restart".
using System;
using System.Diagnostics;
using UnityEngine;

public static class Program
{
    public const string Level = "Xadrez";
    public static GameObject pivot, winWhite, winBlack;
    static bool touch, debug;

    public static void Main(string[] args)
    {
        debug = Array.IndexOf(args, "--debug") >= 0;
        Open(Array.IndexOf(args, "--android") >= 0);
        WaitReady();
        Console.WriteLine(View());
        Stopwatch clock = Stopwatch.StartNew();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The frames between commands follow real time, so the timer counts the thinking.
            for (float s = (float)clock.Elapsed.TotalSeconds; s > 0; s -= 0.1f) Host.RunFrame(Math.Min(s, 0.1f));
            Command(line.Trim());
            Console.WriteLine(View());
            clock.Restart();
        }
    }

    // Loads the level as Restart does; the match starts on the next frame.
    public static void Open(bool android)
    {
        touch = android;
        Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
        Host.levels[Level] = Build;
        Application.LoadLevel(Level);
        Host.RunFrame(0);
    }

    // Runs frames as a player waits: until the HUD shows Restart and no tween runs.
    public static void WaitReady()
    {
        for (int i = 0; i < 1000 && !(Host.drawn.Exists(d => d.text == "Restart") && iTween.Count() == 0); i++)
            Host.RunFrame(1f / 30);
    }

    public static void Command(string command)
    {
        WaitReady();
        if (command == "undo" || command == "restart")
        {
            var button = Host.drawn.Find(d => d.text == (command == "undo" ? "Undo Movement" : "Restart"));
            if (button.text == null) return;
            Press(new Vector3(button.rect.x + button.rect.width / 2, Screen.height - button.rect.y - button.rect.height / 2, 0));
        }
        else if (command.Length == 2)
        {
            Press(Camera.main.WorldToScreenPoint(new Vector3(command[0] - 'a', 0, command[1] - '1')));
        }
        WaitReady();
    }

    public static void Press(Vector3 screenPoint)
    {
        Host.Press(screenPoint, touch);
        Host.RunFrame(1f / 30);
    }

    // The board from above, rank 8 on top: a piece's two letters or "..", then "*" where the
    // square's plane is highlighted; then the HUD, the banner that is up and the camera's angle.
    public static string View()
    {
        string[,] pieces = new string[8, 8];
        bool[,] marks = new bool[8, 8];
        foreach (GameObject o in Host.objects)
        {
            int x = (int)Math.Round(o.transform.position.x), z = (int)Math.Round(o.transform.position.z);
            if (!o.activeInHierarchy || o.GetComponent<Collider>() == null || x < 0 || x > 7 || z < 0 || z > 7) continue;
            if (o.tag == "FundoVermelho") marks[x, z] = o.GetComponent<Renderer>().material.color.a > 0;
            else pieces[x, z] = o.name.Substring(0, 2);
        }
        string view = "";
        for (int z = 7; z >= 0; z--)
        {
            view += (z + 1) + " ";
            for (int x = 0; x < 8; x++) view += (pieces[x, z] ?? "..") + (marks[x, z] ? "*" : " ");
            view += "\n";
        }
        view += "  a  b  c  d  e  f  g  h\nHUD: " + string.Join(" | ", Host.drawn.ConvertAll(d => d.text)) + "\n";
        if (winWhite.activeSelf) view += "Banner: " + winWhite.name + "\n";
        if (winBlack.activeSelf) view += "Banner: " + winBlack.name + "\n";
        return view + "Camera: " + pivot.transform.localEulerAngles.y;
    }

    static void Build()
    {
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        pivot = new GameObject("CameraPivo");
        pivot.transform.position = new Vector3(3.5f, 0, 3.5f);
        GameObject camera = new GameObject("Main Camera");
        camera.transform.parent = pivot.transform;
        camera.transform.position = new Vector3(3.5f, 10, 3.5f);
        camera.AddComponent<Camera>().orthographicSize = 5;
        Pecas[] pecas = new Pecas[6];
        for (int i = 0; i < 6; i++)
        {
            pecas[i] = new Pecas();
            pecas[i].tipo = (PecasTipo)(i + 1);
            pecas[i].prefabBrancas = Prefab(prefabs, "w" + "PRNBQK"[i], new Vector3(0.8f, 1, 0.8f), new Color(1, 1, 1, 1));
            pecas[i].prefabPretas = Prefab(prefabs, "b" + "PRNBQK"[i], new Vector3(0.8f, 1, 0.8f), new Color(0, 0, 0, 1));
        }
        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.pecasPossiveis = pecas;
        gm.debugTabuleiro = debug;
        gm.planoInferior = Prefab(prefabs, "Plano", new Vector3(1, 0.01f, 1), new Color(1, 0, 0, 1));
        gm.refOrganizacao = new GameObject("Organizacao");
        gm.partDestruicao = new GameObject("partDestruicao");
        gm.partDestruicao.transform.parent = prefabs.transform;
        gm.cameraPivo = pivot;
        gm.fundoPreto = new GameObject("FundoPreto");
        gm.fundoPreto.AddComponent<Renderer>().material.color = new Color(0, 0, 0, 0);
        gm.winWhite = winWhite = new GameObject("White wins");
        gm.winBlack = winBlack = new GameObject("Black wins");
    }

    static GameObject Prefab(GameObject parent, string name, Vector3 size, Color color)
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent.transform;
        o.AddComponent<Collider>().size = size;
        o.AddComponent<Renderer>().material.color = color;
        return o;
    }
}
