/*
 * An enemy controller that chooses each frame among idling, walking, running and shooting, based
 * on game state, whether it is alerted, and two configured behaviours (start and alert). Start
 * turns the waypoint children into world positions. Update drives the NavMeshAgent and the blended
 * StateID sent to the Animator, while FixedUpdate does the raycast firing once doShoot has set
 * CanFire. ApplyDamage lowers health, alerts the enemy and triggers a hit reaction, and OnDead
 * reports the kill and destroys the object, with the flags CanFire, CanFreez, isAlerted and isDead
 * linking these paths.
 */
using lansaLor;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class TerroristAI : MonoBehaviour
{

    /// <summary>
    /// When true, FixedUpdate stops firing, and Update halts the agent and skips all other
    /// behaviour until it is cleared.
    /// </summary>
    public bool CanFreez = false;
    public void setFreez(bool value)
    {
        CanFreez = value;
    }
    public NavMeshAgent agent;

    public Image hearthBar;

    public GameObject model;
    public GameObject gunModel;
    public GameObject muzzle;
    public GameObject BulletEffect;
    public Animator animator;
    public Animation zombiAnimation;

    public Transform wayPoints;
    public List<Transform> totalWaypoints = new List<Transform>();

    /// <summary>
    /// World positions copied once in Start and indexed by indexOfPosition, so moving the waypoint
    /// transforms later does not change the route.
    /// </summary>
    public List<Vector3> _totalWaypoints = new List<Vector3>();

    public StartBehave _StartBehave;
    public AlertBehave _AlertBehave;

    public bool isAlerted = false;
    public bool canAlertOther = false;

    /// <summary>
    /// Seconds an unalerted WALKER waits within 7 units of its destination before choosing the next
    /// waypoint.
    /// </summary>
    public float StayTime = 5.0f;

    /// <summary>
    /// Straight-line distance to the player below which a FOLLOWER stops chasing and starts its
    /// shoot-and-reposition cycle.
    /// </summary>
    public float ShootingDistance = 5.0f;

    /// <summary>
    /// Seconds of shooting, counted in shootTimer, before the enemy moves to a new point.
    /// </summary>
    public float ShootTime = 3;

    /// <summary>
    /// Minimum seconds between shots, counted in FixedUpdate; with a 0.02 s physics step and 0.3
    /// this gives a shot about every 15 steps.
    /// </summary>
    public float FireRate = 0.3f;
    float _fireRateCounter = 0;

    public float ReloadTime = 5.0f;
    float _reloadCounter = 0;

    public bool isDead = false;

    public Transform PlayerTarget = null;

    public float Health = 100.0f;

    /// <summary>
    /// Scales the lerp speed of StateID blending, and at double the rate, the model's rotation.
    /// </summary>
    public float speedOfchange = 2.0f;
    public float walkSpeed = 1.5f;
    public float runSpeed = 3.5f;

    /// <summary>
    /// Damage passed to FPSPlayer.ApplyDamage for each shot that fires.
    /// </summary>
    public float PlayerDamageApply = 3.5f;

    public float hitForce = 25;

    /// <summary>
    /// Holds the last hit trigger name, so Update can tell when that hit animation is nearly
    /// finished.
    /// </summary>
    string hitTrigger = string.Empty;

    /// <summary>
    /// Blend value written to the Animator's "State_ID": 0 idle, 1 walk, 2 run, 3 shoot.
    /// </summary>
    public float StateID = 0;

    SoundController soundController;

    /// <summary>
    /// Written by doShoot from Update and read by FixedUpdate, which does the actual firing.
    /// </summary>
    bool CanFire = false;

    RaycastHit hitInfo;

    public AudioClip FireSound;
    public AudioClip[] AlertDialogues;
    AudioSource Audios;
    float pointFinder = 0;

    public GameObject DeadBody;

    /// <summary>
    /// When true, the next waypoint is picked at random; otherwise they are visited in order,
    /// wrapping around.
    /// </summary>
    public bool isRandom = false;
    public int indexOfPosition = 0;


    void Start()
    {
        soundController = FindObjectOfType<SoundController>();
        zombiAnimation.Play("idle");
        // Children of wayPoints, in hierarchy order, form the patrol route, so wayPoints must be
        // assigned.
        for (int i = 0; i < wayPoints.childCount; ++i)
        {
            totalWaypoints.Add(wayPoints.GetChild(i));
        }
        // With no children, _totalWaypoints keeps whatever positions were set in the inspector.
        if (totalWaypoints.Count > 0)
        {
            _totalWaypoints.Clear();

            for (int j = 0; j < totalWaypoints.Count; ++j)
            {
                _totalWaypoints.Add(totalWaypoints[j].position);
            }
        }

        muzzle.SetActive(false);
        Audios = GetComponent<AudioSource>();

        // Enemies able to alert others start already alerted, which also finds the player and, for
        // FOLLOWER, sends the agent near them.
        if (canAlertOther)
            setAlert();

        // Registers an off-screen marker when an indicator exists; OnDead removes it.
        if (FindObjectOfType<Greyman.OffScreenIndicator>())
            FindObjectOfType<Greyman.OffScreenIndicator>().AddIndicator(transform, 0);
    }

    float shootTimer = 0;
    float stayTimer = 0;

    void doIdle()
    {
        // Clamping to the range 0..0 sets StateID to 0 at once, so entering idle does not blend.
        StateID = Mathf.Lerp(StateID, 0, Time.deltaTime * speedOfchange);
        StateID = Mathf.Clamp(StateID, 0, 0);

        // Checking speed makes the stop happen once per transition; the high acceleration makes
        // the agent brake quickly.
        if (agent.speed != 0)
        {
            agent.speed = 0;
            agent.acceleration = 100;
            agent.Stop();
            agent.velocity = Vector3.zero;
        }
    }

    void doWalk()
    {
        StateID = Mathf.Lerp(StateID, 1, Time.deltaTime * speedOfchange);
        // The clamp snaps StateID down from run or shoot values above 1 at once, while rising
        // toward 1 is gradual (about 3% of the gap per frame at 60 fps with speedOfchange 2).
        StateID = Mathf.Clamp(StateID, 0, 1);

        if (agent.speed != walkSpeed)
        {
            agent.speed = walkSpeed;
            agent.acceleration = 8;
            agent.Resume();
        }

        // Only the model child is turned toward the agent's desired velocity.
        Quaternion newRot = Quaternion.LookRotation(agent.desiredVelocity);
        model.transform.rotation = Quaternion.Slerp(model.transform.rotation, newRot, Time.deltaTime * speedOfchange * 2);
    }

    void doRun()
    {
        StateID = Mathf.Lerp(StateID, 2, Time.deltaTime * speedOfchange);
        // The clamp snaps StateID down from the shoot value 3 to 2 immediately; the legacy "run"
        // clip is requested on every call.
        StateID = Mathf.Clamp(StateID, 0, 2);
        zombiAnimation.Play("run");

        if (agent.speed != runSpeed)
        {
            agent.speed = runSpeed;
            agent.acceleration = 8;
            agent.Resume();
        }

        Quaternion newRot = Quaternion.LookRotation(agent.desiredVelocity);
        model.transform.rotation = Quaternion.Slerp(model.transform.rotation, newRot, Time.deltaTime * speedOfchange * 2);
    }

    void FixedUpdate()
    {
        // Fires only while doShoot(true) was the last call and the enemy is neither frozen nor
        // dead.
        if (CanFire && !CanFreez && !isDead)
        {
            // Aims from the muzzle at a point 0.5 units above the player's position.
            Vector3 targetDir = (PlayerTarget.position + new Vector3(0, 0.5f, 0) - muzzle.transform.position);

            if (Physics.Raycast(muzzle.transform.position, targetDir, out hitInfo, 100f))
            {
                // A shot counts only when the first collider within 100 units is tagged Player, so
                // anything in between blocks firing.
                if (hitInfo.collider.tag == "Player")
                {
                    Debug.DrawRay(muzzle.transform.position, targetDir, Color.red);

                    _fireRateCounter = _fireRateCounter + Time.deltaTime;

                    if (_fireRateCounter >= FireRate)
                    {
                        _fireRateCounter = 0;

                        if (Audios)
                            Audios.PlayOneShot(FireSound);

                        // The flash is shown on the step a shot fires and hidden on the counted
                        // steps between shots.
                        muzzle.SetActive(true);

                        PlayerTarget.GetComponent<FPSPlayer>().ApplyDamage(PlayerDamageApply, null, false);

                        // Adds only positive random offsets, so the visual bullet effect scatters
                        // upward and to one side of the true line.
                        Vector3 rot = targetDir + new Vector3(Random.Range(0, 0.25f), Random.Range(0, 0.8f), Random.Range(0, 0.25f));
                        Instantiate(BulletEffect, muzzle.transform.position, Quaternion.LookRotation(rot));
                    }
                    else
                    {
                        muzzle.SetActive(false);
                    }
                }
            }
        }
        else
        {
            muzzle.SetActive(false);
        }
    }

    /// <summary>
    /// Picks a random point within radius of the player and snaps it to the nearest NavMesh
    /// position within the same radius on area mask 1; PlayerTarget must be set.
    /// </summary>
    Vector3 getRandomPoint(float radius)
    {
        Vector3 randomDirection = Random.insideUnitSphere * radius;

        randomDirection += PlayerTarget.position;

        NavMeshHit hit;

        NavMesh.SamplePosition(randomDirection, out hit, radius, 1);

        return hit.position;

    }

    void doReload()
    {
    }

    void doShoot(bool canShoot)
    {
        // CanFire is updated either way, but only the true branch changes animation and stops the
        // agent.
        CanFire = canShoot;

        if (canShoot)
        {
            StateID = Mathf.Lerp(StateID, 3, Time.deltaTime * speedOfchange);
            StateID = Mathf.Clamp(StateID, 0, 3);

            zombiAnimation.Play("bite");

            Vector3 dir = PlayerTarget.position - this.transform.position;
            // Flattening the direction keeps the model turning only around the vertical axis.
            dir.y = 0;

            Quaternion newRot = Quaternion.LookRotation(dir);
            model.transform.rotation = Quaternion.Slerp(model.transform.rotation, newRot, Time.deltaTime * speedOfchange * 2);

            if (agent.speed != 0)
            {
                agent.speed = 0;
                agent.acceleration = 100;
                agent.Stop();
                agent.velocity = Vector3.zero;
            }
        }
    }

    public void setAlert()
    {
        // Runs once: later calls do nothing while isAlerted stays true, and AlertDialogues needs
        // at least one clip when an AudioSource exists.
        if (!isAlerted)
        {
            if (Audios)
                Audios.PlayOneShot(AlertDialogues[Random.Range(0, AlertDialogues.Length)]);

            isAlerted = true;

            if (PlayerTarget == null && FindObjectOfType<FPSPlayer>())
            {
                PlayerTarget = FindObjectOfType<FPSPlayer>().gameObject.transform;
                if (_AlertBehave == AlertBehave.FOLLOWER)
                {
                    randomPoint = getRandomPoint(5);
                    agent.SetDestination(randomPoint);

                    // Re-issues the request when the agent reports a destination other than the
                    // requested point.
                    if (agent.destination != randomPoint)
                    {
                        agent.SetDestination(randomPoint);
                    }
                }
            }
        }
    }
    public enum StartBehave
    {
        IDLE, WALKER
    }

    public enum AlertBehave
    {
        WAYPOINTS, FOLLOWER
    }

    Vector3 randomPoint;

    public bool getAlert()
    {
        return isAlerted;
    }

    public bool canAlertOthers()
    {
        return canAlertOther;
    }

    public void ApplyDamage(float _dmg, Vector3 _dir, string _hittedOn)
    {
        if (isDead)
            return;

        Health -= _dmg;

        // The bar drops by damage/100 regardless of Health, so it matches Health only when Health
        // starts at 100; 25 damage lowers it by 0.25.
        hearthBar.fillAmount = hearthBar.fillAmount - (_dmg / 100f);

        // OnDead runs before isDead is set, and the early return at the top keeps later hits from
        // running it again.
        if (Health <= 0)
        {
            OnDead(_dir);
            isDead = true;
        }

        if (!getAlert()) //Alert
        {
            setAlert();
        }

        // The integer Random.Range excludes its upper bound, so the trigger is one of Hitted_1 to
        // Hitted_3, even on a lethal hit.
        hitTrigger = "Hitted_" + Random.Range(1, 4);

        animator.SetTrigger(hitTrigger);
    }
    private void OnDead(Vector3 dir)
    {
        if (FindObjectOfType<Greyman.OffScreenIndicator>())
            FindObjectOfType<Greyman.OffScreenIndicator>().RemoveIndicator(transform);

        // The object is destroyed 1.5 seconds later, giving the death animations time to play.
        GameManager.instance.updateTerroristKills();

        animator.Play("Dead");
        zombiAnimation.Play("die");

        if (soundController != null)
        {
            Debug.Log("dead sound play");
            soundController.GameOverSound();
        }
        Destroy(gameObject, 1.5f);

    }

    void Update()
    {
        // After the game ends, every frame forces an alerted, idle, non-firing state, and setting
        // isAlerted directly keeps setAlert from playing alert sounds.
        if (GameManager.instance.gameState == GameState.Completed
                || GameManager.instance.gameState == GameState.Failed)
        {
            isAlerted = true;

            doShoot(false);
            doIdle();

            agent.SetDestination(transform.position);
            muzzle.SetActive(false);

            return;
        }

        if (!isDead)
        {
            // While the hit animation is in its last 10%, or while frozen, the agent is halted and
            // State_ID is not updated.
            if ((animator.GetCurrentAnimatorStateInfo(0).IsName(hitTrigger) &&
                   animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f) || CanFreez)
            {
                if (agent.speed != 0)
                {
                    agent.speed = 0;
                    agent.velocity = Vector3.zero;
                    agent.acceleration = 100;
                    agent.Stop();
                }

            }
            else
            {
                animator.SetFloat("State_ID", StateID);


                if (!isAlerted)
                {
                    if (_StartBehave == StartBehave.IDLE)
                    {
                        doIdle();
                    }
                    else if (_StartBehave == StartBehave.WALKER)
                    {
                        // Within 7 units the agent counts as arrived and idles while stayTimer
                        // runs; farther away it walks.
                        if (agent.remainingDistance < 7)
                        {
                            stayTimer = stayTimer + Time.deltaTime;

                            if (stayTimer >= StayTime)
                            {
                                stayTimer = 0;

                                if (isRandom)
                                {
                                    indexOfPosition = Random.Range(0, _totalWaypoints.Count);

                                    if (agent.destination != _totalWaypoints[indexOfPosition])
                                    {
                                        agent.SetDestination(_totalWaypoints[indexOfPosition]);
                                    }

                                }
                                else
                                {
                                    // With three waypoints, index 2 advances to 3 and wraps back
                                    // to 0.
                                    indexOfPosition++;
                                    if (indexOfPosition >= _totalWaypoints.Count)
                                    {
                                        indexOfPosition = 0;
                                    }

                                    if (agent.destination != _totalWaypoints[indexOfPosition])
                                    {
                                        agent.SetDestination(_totalWaypoints[indexOfPosition]);
                                    }
                                }


                            }
                            doIdle();
                        }
                        else
                        {
                            doWalk();
                        }
                    }
                }
                else
                {
                    // Finds the player here when the alert was raised before one existed.
                    if (PlayerTarget == null)
                    {
                        if (FindObjectOfType<FPSPlayer>())
                        {
                            PlayerTarget = FindObjectOfType<FPSPlayer>().gameObject.transform;
                            randomPoint = getRandomPoint(5);
                            agent.SetDestination(randomPoint);
                            if (agent.destination != randomPoint)
                            {
                                agent.SetDestination(randomPoint);
                            }
                        }
                    }
                    else
                    {
                        if (_AlertBehave == AlertBehave.FOLLOWER)
                        {
                            // Close to the player, a FOLLOWER shoots for ShootTime seconds near
                            // its point, then moves to a new point within 5 units of the player
                            // and repeats.
                            if (Vector3.Distance(PlayerTarget.position, transform.position) < ShootingDistance) //Shoot
                            {
                                if (agent.remainingDistance < 7)
                                {
                                    shootTimer = shootTimer + Time.deltaTime;
                                    if (shootTimer >= ShootTime)
                                    {
                                        shootTimer = 0;
                                        randomPoint = getRandomPoint(5);
                                        agent.SetDestination(randomPoint);
                                        if (agent.destination != randomPoint)
                                        {
                                            agent.SetDestination(randomPoint);
                                        }
                                    }
                                    else
                                    {
                                        doShoot(true);
                                    }
                                }
                                else
                                {
                                    doRun();
                                    doShoot(false);

                                    // Picks a new point only when the agent's destination no
                                    // longer matches the stored randomPoint.
                                    if (agent.destination != randomPoint)
                                    {
                                        randomPoint = getRandomPoint(5);
                                        agent.SetDestination(randomPoint);
                                    }
                                }
                            }
                            else
                            {
                                // Beyond ShootingDistance it runs straight at the player, updating
                                // the destination whenever the player moves.
                                doRun();
                                doShoot(false);
                                if (agent.destination != PlayerTarget.position)
                                {
                                    agent.SetDestination(PlayerTarget.position);
                                }
                            }
                        }
                        else if (_AlertBehave == AlertBehave.WAYPOINTS)
                        {

                            // An alerted WAYPOINTS enemy shoots at each waypoint for ShootTime
                            // seconds, then runs to the next without firing; shootTimer is shared
                            // with the FOLLOWER branch.
                            if (agent.remainingDistance < 7)
                            {
                                shootTimer = shootTimer + Time.deltaTime;
                                if (shootTimer >= ShootTime)
                                {
                                    shootTimer = 0;
                                    if (isRandom)
                                    {
                                        indexOfPosition = Random.Range(0, _totalWaypoints.Count);

                                        if (agent.destination != _totalWaypoints[indexOfPosition])
                                        {
                                            agent.SetDestination(_totalWaypoints[indexOfPosition]);
                                        }

                                    }
                                    else
                                    {
                                        indexOfPosition++;
                                        if (indexOfPosition >= _totalWaypoints.Count)
                                        {
                                            indexOfPosition = 0;
                                        }

                                        if (agent.destination != _totalWaypoints[indexOfPosition])
                                        {
                                            agent.SetDestination(_totalWaypoints[indexOfPosition]);
                                        }
                                    }
                                }
                                else
                                {
                                    doShoot(true);
                                }
                            }
                            else
                            {
                                doRun();
                                doShoot(false);
                            }
                        }
                    }
                }
            }
        }
    }
}
