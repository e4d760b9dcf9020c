/*
 * Plays a scripted encounter. SceneBuilder sets up managers, a player, three waypoints, a
 * patrolling walker, a standing guard and a dead body. The engine is then stepped in 1/60 s
 * frames, with damage and alerts applied between runs. Play prints both terrorists and the
 * player's hit points once per simulated second, and the last lines report the kills, the
 * indicator targets left and the body's first clip.
 */
using System;
using Greyman;
using lansaLor;
using UnityEngine;

// Plays the host's part: builds one scene and plays it at 60 frames a second, printing what happens.
class Program
{
    static GameManager gameManager;
    static FPSPlayer player;
    static TerroristAI walker;
    static TerroristAI guard;
    static float seconds = 0;

    static void Main()
    {
        gameManager = SceneBuilder.Managers();
        player = SceneBuilder.Player(new Vector3(30, 0, 10));
        Transform wayPoints = SceneBuilder.WayPoints(Vector3.zero, new Vector3(20, 0, 0), new Vector3(20, 0, 20));
        walker = SceneBuilder.Terrorist("Walker", Vector3.zero, wayPoints,
            TerroristAI.StartBehave.WALKER, TerroristAI.AlertBehave.FOLLOWER);
        // Set after AddComponent has run Awake but before the first frame runs Start, so Start
        // sees the value.
        walker.StayTime = 2;
        guard = SceneBuilder.Terrorist("Guard", new Vector3(20, 0, 20), wayPoints,
            TerroristAI.StartBehave.IDLE, TerroristAI.AlertBehave.WAYPOINTS);
        TerroristDead body = SceneBuilder.DeadBody(new Vector3(5, 0, 5));

        Console.WriteLine("-- the walker patrols; the guard stands");
        Play(12);
        Console.WriteLine("-- the player shoots the walker; an alarm alerts the guard");
        walker.ApplyDamage(25, Vector3.zero, "arm");
        guard.setAlert();
        Play(7);
        Console.WriteLine("-- the player kills both");
        walker.ApplyDamage(100, Vector3.zero, "head");
        guard.ApplyDamage(100, Vector3.zero, "head");
        Play(2);

        Console.WriteLine("terrorists killed: " + gameManager.terroristKills);
        Console.WriteLine("targets tracked by the indicator: " + UnityEngine.Object.FindObjectOfType<OffScreenIndicator>().targets.Count);
        Console.WriteLine("dead body played " + body.GetComponent<AudioSource>().played[0].name + "; gone: " + !body);
    }

    static void Play(float duration)
    {
        for (int frame = 0; frame < duration * 60; ++frame)
        {
            Engine.PlayFrame(1 / 60f);
            // True on every 60th frame, once per simulated second; seconds is static, so the three
            // runs print 1 to 12, 13 to 19 and 20 to 21.
            if (frame % 60 == 59)
            {
                seconds++;
                Console.WriteLine($"{seconds,3}s  {Describe(walker)}  {Describe(guard)}  player hit points {player.hitPoints}");
            }
        }
    }

    static string Describe(TerroristAI terrorist)
    {
        // A destroyed terrorist converts to false through Object's implicit bool but keeps its
        // name.
        if (!terrorist)
            return terrorist.name + " gone";
        return $"{terrorist.name} at {terrorist.transform.position} alerted {terrorist.getAlert()} health {terrorist.Health}";
    }
}
