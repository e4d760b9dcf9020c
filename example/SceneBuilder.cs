/*
 * Creates the objects of a scene the way the inspector would wire them: each method makes
 * GameObjects, adds components and fills the public fields the scripts read. AddComponent runs
 * Awake at once, so anything a script's Awake looks up must be added before it. Fields assigned
 * afterwards are ready by the time Start runs on the first frame. Program and the tests call these
 * methods between frames.
 */
using Greyman;
using lansaLor;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

// Builds the scene's objects as Unity's inspector would set them up.
public static class SceneBuilder
{
    public static GameManager Managers()
    {
        GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        GameObject sound = new GameObject("SoundController");
        sound.AddComponent<AudioSource>();
        // SoundController plays through the AudioSource on its own object, so that source is added
        // alongside it.
        sound.AddComponent<SoundController>().gameOverClip = new AudioClip("game over");
        new GameObject("OffScreenIndicator").AddComponent<OffScreenIndicator>();
        return gameManager;
    }

    public static FPSPlayer Player(Vector3 position)
    {
        GameObject player = new GameObject("Player") { tag = "Player" };
        player.transform.position = position;
        // The stub Physics.Raycast finds only SphereColliders, so this sphere is what a ray can
        // hit on the player.
        player.AddComponent<SphereCollider>().radius = 1;
        return player.AddComponent<FPSPlayer>();
    }

    public static Transform WayPoints(params Vector3[] points)
    {
        Transform wayPoints = new GameObject("WayPoints").transform;
        // Children keep the order of the points, so GetChild(1) is the second point given; the
        // parent stays at the origin, so each child's local and world positions agree.
        foreach (Vector3 point in points)
        {
            Transform wayPoint = new GameObject("WayPoint").transform;
            wayPoint.position = point;
            wayPoint.SetParent(wayPoints);
        }
        return wayPoints;
    }

    public static TerroristAI Terrorist(string name, Vector3 position, Transform wayPoints,
        TerroristAI.StartBehave startBehave, TerroristAI.AlertBehave alertBehave, bool withAudio = true)
    {
        GameObject terrorist = new GameObject(name);
        terrorist.transform.position = position;
        if (withAudio)
            terrorist.AddComponent<AudioSource>();
        TerroristAI ai = terrorist.AddComponent<TerroristAI>();
        ai.agent = terrorist.AddComponent<NavMeshAgent>();
        ai.animator = terrorist.AddComponent<Animator>();
        ai.zombiAnimation = terrorist.AddComponent<Animation>();
        ai.model = Child(terrorist, name + " model", position);
        // The muzzle hangs from the model, one unit above the terrorist's position.
        ai.muzzle = Child(ai.model, name + " muzzle", position + new Vector3(0, 1, 0));
        ai.hearthBar = terrorist.AddComponent<Image>();
        // A template object that is itself in the scene; the stub Instantiate names its copies
        // "Bullet(Clone)".
        ai.BulletEffect = new GameObject("Bullet");
        ai.wayPoints = wayPoints;
        ai._StartBehave = startBehave;
        ai._AlertBehave = alertBehave;
        ai.FireSound = new AudioClip("fire");
        ai.AlertDialogues = new[] { new AudioClip("alert 1"), new AudioClip("alert 2") };
        return ai;
    }

    public static TerroristDead DeadBody(Vector3 position)
    {
        GameObject body = new GameObject("Dead body");
        body.transform.position = position;
        body.AddComponent<AudioSource>();
        TerroristDead dead = body.AddComponent<TerroristDead>();
        dead.DeadSounds = new[] { new AudioClip("dead 1"), new AudioClip("dead 2") };
        return dead;
    }

    static GameObject Child(GameObject parent, string name, Vector3 position)
    {
        GameObject child = new GameObject(name);
        child.transform.position = position;
        child.transform.SetParent(parent.transform);
        return child;
    }
}
