/*
 * Checks enemy behaviour-tree tasks, weapon choice and drawing, melee hits, animator state
 * behaviours and the player's damage sounds by building the least scene each needs, ticking trees
 * or running frames, and asserting on health, statuses and transforms. Enemy makes an AIController
 * with a capsule and a given health; Statuses writes each task's last status as the first letter
 * of its name, one letter per task in tree order.
 */
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CombatTests : TestBase
{
    static AIController Enemy(string name, Vector3 pos, float health)
    {
        GameObject go = Make(name, typeof(CapsuleCollider), typeof(AIController));
        go.transform.position = pos;
        AIController ai = go.GetComponent<AIController>();
        ai.Health = health;
        return ai;
    }

    static string Statuses(BehaviorTree tree)
    {
        return string.Concat(tree.tasks.Select((t, i) => tree.LastStatus(i).ToString()[0]));
    }

    [Fact]
    public void C1_EnemyBehaviourTasks_AnswerFromStateShootAndRegenerate()
    {
        AIController enemy = Enemy("Enemy", Vector3.zero, 100), target = Enemy("Target", new Vector3(0, 0, 10), 100);
        Child(enemy.gameObject, "Gun", typeof(AIWeapon)).transform.localPosition = Vector3.up;
        BehaviorTree tree = Add<BehaviorTree>(enemy.gameObject);
        tree.tasks.AddRange(new Task[] { new ActorIsAlive(), new ActorIsAllerted(), new HealthCondition { MinHealth = 40, MaxHealth = 40 },
            new ShootAction { target = target.gameObject }, new ReloadAction(), new SetAlertState() });
        tree.Tick();
        // Alive S, not yet alerted F, health 100 outside 40..40 F, shot S, reload F, alert set S;
        // the shot costs the target 10, 100 to 90.
        Assert.Equal("SFFSFS", Statuses(tree));
        Assert.True(enemy.IsAlerted);
        Assert.Equal(90, target.Health);
        enemy.Damage(70, Vector3.zero, false, Vector3.zero);
        tree.Tick();
        // The 70 damage leaves 30 health; the alert check and the health check now succeed while
        // the shot fails.
        Assert.Equal("SSSFFS", Statuses(tree));

        tree.tasks.Add(new HealthRegenAction());
        tree.Tick();
        Assert.Equal('F', Statuses(tree)[6]);
        Run(1.5f);
        // After 1.5 s the regen task has brought health back to 100 and now succeeds, and the
        // target has been shot again in those frames.
        Assert.Equal(100, enemy.Health);
        Assert.Equal('S', Statuses(tree)[6]);
        float left = target.Health;
        Assert.True(left < 90);
        enemy.Damage(150, Vector3.zero, false, Vector3.zero);
        tree.Tick();
        Assert.Equal("FSSFFSF", Statuses(tree));
        // 150 damage kills the enemy: the alive check and the shot fail and the target's health
        // stays where it was.
        Assert.Equal(left, target.Health);
        NoScriptErrors();
    }

    [Fact]
    public void C2_WeaponsInHand_TierRuleWrenchDrawAndHandFix()
    {
        GameObject player = Make("Player", typeof(Animator), typeof(SetupAndUserInput), typeof(PlayerAtts));
        GameObject[] weapons = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            weapons[i] = Child(player, "W" + i, typeof(GunAtt), typeof(Rigidbody), typeof(BoxCollider), typeof(SphereCollider));
            weapons[i].SetActive(false);
        }
        // Weapons 0, 1, 3 and 5 are owned; the expected list then holds 1, 3 and 5 and the wrench,
        // without 0.
        foreach (int i in new[] { 0, 1, 3, 5 }) PlayerPrefs.SetInt("ownedWeapons" + i, 1);
        GameObject wrench = Child(player, "Wrench");
        GivePlayerWeapon give = Add<GivePlayerWeapon>(player);
        give.weaponObjects = weapons;
        give.wrenchObject = wrench;
        Run();
        PlayerAtts atts = player.GetComponent<PlayerAtts>();
        Assert.Equal(new[] { weapons[1], weapons[3], weapons[5], wrench }, atts.Guns);
        // Weapon 3 is the one held: shown, kinematic, with its sphere collider off.
        Assert.True(weapons[3].activeSelf && weapons[3].GetComponent<Rigidbody>().isKinematic && !weapons[3].GetComponent<SphereCollider>().enabled);

        GameObject gunPrefab = Make("AIGun", typeof(AIWeapon));
        gunPrefab.GetComponent<AIWeapon>().rightHandHoldPosFix = new Vector3(0.1f, 0.2f, 0.3f);
        Engine.MakePrefab(gunPrefab);
        GameObject enemy = Make("Enemy", typeof(Animator));
        Transform hand = Child(Child(enemy, "Arm"), "RightHandHold").transform;
        new AIDrawWeapon { weapon = gunPrefab }.OnStateEnter(enemy.GetComponent<Animator>(), default, 0);
        Assert.NotNull(hand.GetComponentInChildren<AIWeapon>());
        // Drawing puts a copy of the gun under the enemy's RightHandHold and moves the hold to the
        // gun's fix.
        Assert.Equal(new Vector3(0.1f, 0.2f, 0.3f), hand.localPosition);

        GameObject hold = Child(player, "Hold");
        hold.tag = "RightHandHold";
        atts.cGun = weapons[3];
        weapons[3].GetComponent<GunAtt>().rightHandHoldPosFix = new Vector3(0, 1, 0);
        WeaponLowerSMB smb = new WeaponLowerSMB();
        player.GetComponent<SetupAndUserInput>().InitSMB(smb);
        smb.OnStateUpdate(player.GetComponent<Animator>(), default, 0);
        // With a fix of y 1, one lowering update leaves the tagged hold at y 0.06.
        Assert.Equal(0.06f, hold.transform.localPosition.y, 4);
        NoScriptErrors();
    }

    AIController MeleeScene(float targetHealth, out BoxCollider box)
    {
        // Saved strength 2 and the melee flag feed the fist's damage in the tests below.
        PlayerPrefs.SetInt("playerStrength", 2);
        Make("Wanted", typeof(PlayerWantedLevel));
        Animator anim = Make("Player", typeof(Animator)).GetComponent<Animator>();
        anim.SetInteger("MeleeAttackHash", Animator.StringToHash("Melee"));
        GameObject fist = Make("Fist", typeof(BoxCollider), typeof(MeleeDamage));
        box = fist.GetComponent<BoxCollider>();
        AIController target = Enemy("Target", new Vector3(0, 0, 0.5f), targetHealth);
        Add<Rigidbody>(target.gameObject).useGravity = false;
        Run();
        // The fist's hitbox starts off after the first frame.
        Assert.False(box.enabled);
        anim.SetBool("Melee", true);
        return target;
    }

    [Fact]
    public void C3_Melee_HitboxFollowsFlagDamageCrimeAndCooldown()
    {
        AIController target = MeleeScene(300, out BoxCollider box);
        Run();
        Assert.True(box.enabled);
        Run(0.04f);
        Assert.Equal(200, target.Health);
        // One hit takes 100, 300 to 200, and reports 50 crime points, then the hitbox turns off
        // again.
        Assert.Equal(50, PlayerWantedLevel.instance.crimePoints);
        Assert.False(box.enabled);
        Run(1.1f);
        Assert.Equal(200, target.Health);
        Run(0.2f);
        // With the flag still up, no second hit lands by 1.14 s, but one does by 1.34 s.
        Assert.Equal(100, target.Health);
        NoScriptErrors();
    }

    [Fact]
    public void C3_KillingBlowReportsNoCrime()
    {
        AIController target = MeleeScene(100, out _);
        Run(0.1f);
        Assert.False(target.IsAlive());
        // A blow that leaves 0 health reports no crime.
        Assert.Equal(0, PlayerWantedLevel.instance.crimePoints);
    }

    [Fact]
    public void C4_AnimatorStateBehaviours_SetParameterAndLayerWeight()
    {
        Animator anim = Make("Player", typeof(Animator)).GetComponent<Animator>();
        new SetParameter { paramBoolString = "Armed", paramBoolValue = true }.OnStateEnter(anim, default, 0);
        Assert.True(anim.GetBool("Armed"));
        anim.SetLayerWeight(2, 1);
        SetLayerWeight smb = new SetLayerWeight();
        smb.OnStateEnter(anim, default, 2);
        // Entering the state sets layer 2's weight to 0, and leaving it puts the earlier 1 back.
        Assert.Equal(0, anim.GetLayerWeight(2));
        smb.OnStateExit(anim, default, 2);
        Assert.Equal(1, anim.GetLayerWeight(2));
    }

    [Fact]
    public void C5_PlayerSounds_EnemyShotsHurtThePlayerAndTheKillingShotReloads()
    {
        // The hit clip is one second long (44100 samples at 44100 Hz); the death clip only 100
        // samples.
        AudioClip hit = AudioClip.Create("hit", 44100, 1, 44100, false), dead = AudioClip.Create("dead", 100, 1, 44100, false);
        GameObject player = null;
        Engine.RegisterScene("Street", () =>
        {
            // The scene builder reassigns player on every load, so after a reload it points at the
            // new player.
            player = Make("Player", typeof(CapsuleCollider), typeof(AudioSource), typeof(PlayerSounds), typeof(PlayerManager));
            player.GetComponent<PlayerSounds>().Hitsounds = new[] { hit, hit };
            player.GetComponent<PlayerSounds>().DeadSound = dead;
        });
        SceneManager.LoadScene("Street");
        GameObject first = player;
        PlayerManager manager = player.GetComponent<PlayerManager>();
        AudioSource source = player.GetComponent<AudioSource>();
        AIController enemy = Enemy("Enemy", new Vector3(0, 0, 10), 100);
        AIWeapon gun = Child(enemy.gameObject, "Gun", typeof(AIWeapon)).GetComponent<AIWeapon>();
        gun.transform.localPosition = Vector3.up;
        // The enemy's tree shoots every fireRate (0.5 s) by itself; the first shot comes in the first frame.
        Add<BehaviorTree>(enemy.gameObject).tasks.Add(new ShootAction { target = player });
        Run(0.1f);
        Assert.Equal(90, manager.health);
        Assert.Equal(1, source.oneShotCount);
        Assert.Same(hit, source.lastOneShot);
        Run(1f);
        // Shots at about 0, 0.5 and 1.0 s cost 10 each, 100 to 70, while the hit sound was heard
        // only once.
        Assert.Equal(70, manager.health);
        Assert.Equal(1, source.oneShotCount);
        // At 70 damage the next shot takes the remaining 70.
        gun.damage = 70;
        Run(0.5f);
        Assert.False(manager.IsAlive());
        Assert.Equal(2, source.oneShotCount);
        Assert.Same(dead, source.lastOneShot);
        Run(1f);
        Assert.Equal(0, manager.health);
        // After death, further frames change neither health nor the sounds played.
        Assert.Equal(2, source.oneShotCount);
        Run(2.5f);
        // 2.5 s later the scene has been loaded again: the first player is destroyed and a new,
        // living one is in its place.
        Assert.True(first == null && player != null);
        Assert.True(player.GetComponent<PlayerManager>().IsAlive());
        NoScriptErrors();
    }
}
