/*
 * Drives TerroristAI and TerroristDead through the engine stub and checks their behaviour from
 * outside: patrols, alerts, following, firing, damage and death, freezing, game over, the
 * indicator and the dead body. The constructor gives each test a fresh scene with managers and
 * three waypoints. Each test then builds its own player and terrorists and steps frames with Play
 * or PlayUntil. The checks rest on simulated time, agent destinations, player hit points and the
 * clips the stub AudioSource records.
 */
using System;
using System.Linq;
using Greyman;
using lansaLor;
using UnityEngine;
using Xunit;
using static TerroristAI.AlertBehave;
using static TerroristAI.StartBehave;
using Object = UnityEngine.Object;

// One class: the tests share the scene, so they run one after another.
public class TerroristTests
{
    readonly GameManager gameManager;
    readonly Transform wayPoints;

    public TerroristTests()
    {
        // The scene is static, so the previous test's objects and pending destroys are cleared
        // before new managers are built.
        Engine.EmptyScene();
        gameManager = SceneBuilder.Managers();
        wayPoints = SceneBuilder.WayPoints(Vector3.zero, new Vector3(20, 0, 0), new Vector3(20, 0, 20));
    }

    TerroristAI Terrorist(Vector3 position, TerroristAI.StartBehave startBehave = IDLE, TerroristAI.AlertBehave alertBehave = FOLLOWER)
    {
        return SceneBuilder.Terrorist("Terrorist", position, wayPoints, startBehave, alertBehave);
    }

    static void Play(float seconds)
    {
        for (int frame = 0; frame < seconds * 60; ++frame)
            Engine.PlayFrame(1 / 60f);
    }

    static void PlayUntil(Func<bool> condition)
    {
        // Gives up after 30 simulated seconds (1800 frames) and then asserts, so a condition that
        // never holds fails the test instead of looping forever.
        for (int frame = 0; frame < 30 * 60 && !condition(); ++frame)
            Engine.PlayFrame(1 / 60f);
        Assert.True(condition());
    }

    [Fact]
    public void WalkerPatrolsItsWayPointsInOrderAndIdleStandsStill()
    {
        TerroristAI walker = Terrorist(Vector3.zero, WALKER);
        walker.StayTime = 1;
        TerroristAI idle = Terrorist(new Vector3(5, 0, 5), IDLE);
        Play(3);
        Assert.InRange(walker.transform.position.x, 2.9f, 3.0f);
        // The destinations must come in the order 1, 2, 0, 1, so after the last waypoint the
        // walker wraps back to the first.
        foreach (int index in new[] { 1, 2, 0, 1 })
            PlayUntil(() => walker.agent.destination == wayPoints.GetChild(index).position);
        Assert.Equal(new Vector3(5, 0, 5), idle.transform.position);
    }

    [Fact]
    public void RandomWalkerMayHeadForAnyWayPoint()
    {
        TerroristAI[] walkers = Enumerable.Range(0, 30).Select(i => Terrorist(Vector3.zero, WALKER)).ToArray();
        Array.ForEach(walkers, walker => walker.isRandom = true);
        Play(5.1f);
        // Passes if any one of the thirty walkers is heading for the third waypoint.
        Assert.Contains(walkers, walker => walker.agent.destination == wayPoints.GetChild(2).position);
    }

    [Fact]
    public void AlertPlaysOneDialogueAndHeadsNearThePlayer()
    {
        FPSPlayer player = SceneBuilder.Player(new Vector3(30, 0, 0));
        TerroristAI terrorist = Terrorist(Vector3.zero);
        Engine.PlayFrame(1 / 60f);
        terrorist.setAlert();
        // The second setAlert must not play another dialogue: the source must hold exactly one
        // clip.
        terrorist.setAlert();
        Assert.True(terrorist.getAlert());
        Assert.Contains(terrorist.GetComponent<AudioSource>().played.Single(), terrorist.AlertDialogues);
        Assert.Same(player.transform, terrorist.PlayerTarget);
        // The destination must lie within five units of the player yet not on him.
        Assert.NotEqual(player.transform.position, terrorist.agent.destination);
        Assert.True(Vector3.Distance(player.transform.position, terrorist.agent.destination) <= 5);
    }

    [Fact]
    public void FollowerRunsAtThePlayerThenStopsAndFiresThenPicksAPointNearHim()
    {
        FPSPlayer player = SceneBuilder.Player(new Vector3(20, 0, 0));
        TerroristAI terrorist = Terrorist(Vector3.zero);
        Engine.PlayFrame(1 / 60f);
        terrorist.ApplyDamage(10, Vector3.zero, "arm");
        PlayUntil(() => player.hitPoints < 100);
        Assert.True(Vector3.Distance(player.transform.position, terrorist.transform.position) < terrorist.ShootingDistance);
        Vector3 firing = terrorist.transform.position;
        float hitPoints = player.hitPoints;
        // For the next second it must hold its firing spot, keep hitting the player and keep the
        // player's position as destination; two seconds later it must have picked a point within
        // five units of him.
        Play(1);
        Assert.Equal(firing, terrorist.transform.position);
        Assert.True(player.hitPoints < hitPoints);
        Assert.Equal(player.transform.position, terrorist.agent.destination);
        Play(2);
        Assert.NotEqual(player.transform.position, terrorist.agent.destination);
        Assert.True(Vector3.Distance(player.transform.position, terrorist.agent.destination) <= 5);
    }

    [Fact]
    public void WayPointsTerroristFiresAtEachWayPointThenRunsToTheNext()
    {
        FPSPlayer player = SceneBuilder.Player(new Vector3(10, 0, 10));
        TerroristAI terrorist = Terrorist(Vector3.zero, IDLE, WAYPOINTS);
        Engine.PlayFrame(1 / 60f);
        terrorist.setAlert();
        // A WAYPOINTS terrorist must stay at the first waypoint, the origin, and fire for about
        // three seconds, then run at runSpeed to the second waypoint and, six seconds later, head
        // for the third.
        Play(2.9f);
        Assert.Equal(Vector3.zero, terrorist.transform.position);
        Assert.True(player.hitPoints < 100);
        Play(1.1f);
        Assert.Equal(wayPoints.GetChild(1).position, terrorist.agent.destination);
        Assert.Equal(terrorist.runSpeed, terrorist.agent.speed);
        float hitPoints = player.hitPoints;
        Play(6);
        Assert.Equal(wayPoints.GetChild(2).position, terrorist.agent.destination);
        Assert.True(player.hitPoints < hitPoints);
    }

    [Fact]
    public void FiresAtThePlayerAtTheFireRateButNotThroughAColliderNorDead()
    {
        FPSPlayer player = SceneBuilder.Player(Vector3.zero);
        TerroristAI terrorist = Terrorist(new Vector3(0, 0, 2));
        terrorist.canAlertOther = true;
        GameObject wall = new GameObject("Wall");
        // The wall sits between the terrorist and the player, so for two seconds no ray may reach
        // the player.
        wall.transform.position = new Vector3(0, 0.5f, 1);
        wall.AddComponent<SphereCollider>().radius = 0.6f;
        Play(2);
        Assert.Equal(100, player.hitPoints);
        // Destroy is queued and takes effect at the end of the next frame.
        Object.Destroy(wall);
        PlayUntil(() => player.hitPoints < 100);
        Play(1);
        terrorist.ApplyDamage(100, Vector3.zero, "head");
        Play(1);
        // Four shots in all, over the first hit and the following second: each costs
        // PlayerDamageApply, plays FireSound once and leaves one Bullet(Clone); none come after
        // death.
        Assert.Equal(100 - 4 * terrorist.PlayerDamageApply, player.hitPoints);
        Assert.Equal(4, terrorist.GetComponent<AudioSource>().played.Count(clip => clip == terrorist.FireSound));
        Assert.Equal(4, Engine.scene.Count(obj => obj.name == "Bullet(Clone)"));
    }

    [Fact]
    public void DamageLowersHealthAndKillsAtZeroOnce()
    {
        TerroristAI terrorist = Terrorist(Vector3.zero);
        Engine.PlayFrame(1 / 60f);
        terrorist.ApplyDamage(40, Vector3.zero, "arm");
        Assert.Equal(60, terrorist.Health);
        // After 40 damage, the health of 60 must show as a fill of 0.6, checked to three decimals.
        Assert.Equal(0.6f, terrorist.hearthBar.fillAmount, 3);
        Assert.Contains(new[] { "Hitted_1", "Hitted_2", "Hitted_3" }, terrorist.animator.GetCurrentAnimatorStateInfo(0).IsName);
        Assert.True(terrorist.getAlert());
        terrorist.ApplyDamage(60, Vector3.zero, "head");
        // Damage past zero must leave health at 0 and must count the kill and play the game-over
        // clip only once.
        terrorist.ApplyDamage(10, Vector3.zero, "head");
        Assert.Equal(0, terrorist.Health);
        Assert.Equal(1, gameManager.terroristKills);
        Assert.Equal("game over", Object.FindObjectOfType<SoundController>().GetComponent<AudioSource>().played.Single().name);
        // The dead terrorist must still exist after 1.4 s and be gone by 1.6 s.
        Play(1.4f);
        Assert.True(terrorist);
        Play(0.2f);
        Assert.False(terrorist);
    }

    [Fact]
    public void FreezeHaltsTheAgentAndTheFiringUntilReleased()
    {
        FPSPlayer player = SceneBuilder.Player(new Vector3(20, 0, 0));
        TerroristAI terrorist = Terrorist(Vector3.zero);
        terrorist.canAlertOther = true;
        Play(1);
        // Freezing mid-walk must pin the position; freezing again while firing must stop the
        // damage and hide the muzzle.
        terrorist.setFreez(true);
        Vector3 frozen = terrorist.transform.position;
        Play(1);
        Assert.Equal(frozen, terrorist.transform.position);
        terrorist.setFreez(false);
        PlayUntil(() => player.hitPoints < 100);
        terrorist.setFreez(true);
        float hitPoints = player.hitPoints;
        Play(1);
        Assert.Equal(hitPoints, player.hitPoints);
        Assert.False(terrorist.muzzle.activeSelf);
    }

    [Theory]
    [InlineData(GameState.Completed)]
    [InlineData(GameState.Failed)]
    public void GameOverStopsEveryTerroristInItsPlace(GameState state)
    {
        FPSPlayer player = SceneBuilder.Player(Vector3.zero);
        TerroristAI shooter = Terrorist(new Vector3(0, 0, 2));
        TerroristAI runner = Terrorist(new Vector3(30, 0, 0));
        shooter.canAlertOther = runner.canAlertOther = true;
        PlayUntil(() => player.hitPoints < 100);
        gameManager.gameState = state;
        // After one frame under the new state: no damage, no movement, and a destination equal to
        // the runner's own place, which the stub agent also reports when it has no path.
        Engine.PlayFrame(1 / 60f);
        float hitPoints = player.hitPoints;
        Vector3 place = runner.transform.position;
        Play(1);
        Assert.Equal(hitPoints, player.hitPoints);
        Assert.Equal(place, runner.transform.position);
        Assert.Equal(place, runner.agent.destination);
        Assert.False(shooter.muzzle.activeSelf);
    }

    [Fact]
    public void IndicatorTracksTheTerroristFromStartUntilDeath()
    {
        OffScreenIndicator indicator = Object.FindObjectOfType<OffScreenIndicator>();
        TerroristAI terrorist = Terrorist(Vector3.zero);
        Engine.PlayFrame(1 / 60f);
        // Compares the array with the set as sequences: the only tracked target must be this
        // terrorist, added by the first frame and removed at death without another frame.
        Assert.Equal(new[] { terrorist.transform }, indicator.targets);
        terrorist.ApplyDamage(100, Vector3.zero, "head");
        Assert.Empty(indicator.targets);
    }

    [Fact]
    public void DeadBodyPlaysADeadSoundAndIsGoneAfterDeadTime()
    {
        TerroristDead body = SceneBuilder.DeadBody(Vector3.zero);
        // One dead sound must play, and the body must last until between 2.9 and 3.1 seconds.
        Play(2.9f);
        Assert.Contains(body.GetComponent<AudioSource>().played.Single(), body.DeadSounds);
        Assert.True(body);
        Play(0.2f);
        Assert.False(body);
    }

    [Fact]
    public void WithoutAudioIndicatorSoundOrPlayerItKeepsLookingAndDiesQuietly()
    {
        Object.Destroy(Object.FindObjectOfType<SoundController>().gameObject);
        Object.Destroy(Object.FindObjectOfType<OffScreenIndicator>().gameObject);
        // This frame lets the queued destroys remove the sound controller and the indicator before
        // the terrorist is built without an AudioSource.
        Engine.PlayFrame(1 / 60f);
        TerroristAI terrorist = SceneBuilder.Terrorist("Terrorist", Vector3.zero, wayPoints, IDLE, FOLLOWER, false);
        terrorist.canAlertOther = true;
        // With canAlertOther set, it must turn alert with no player in the scene and keep
        // PlayerTarget null until a player appears, then find him within one frame.
        Play(1);
        Assert.True(terrorist.getAlert());
        Assert.Null(terrorist.PlayerTarget);
        FPSPlayer player = SceneBuilder.Player(new Vector3(0, 0, 2));
        Engine.PlayFrame(1 / 60f);
        Assert.Same(player.transform, terrorist.PlayerTarget);
        Assert.True(Vector3.Distance(player.transform.position, terrorist.agent.destination) <= 5);
        PlayUntil(() => player.hitPoints < 100);
        terrorist.ApplyDamage(100, Vector3.zero, "head");
        Play(2);
        Assert.False(terrorist);
    }
}
