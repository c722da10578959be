// The demo scene, built in code with the engine stand-in as the engine would load it: the explosion
// module and its prefabs, the camera rig, the character with its gun, the GUI and one set of objects
// per section. Art is blank: textures are blank Texture2Ds, sounds silent clips with a length, models
// plain objects with the components the scripts look up.
using System.Reflection;
using UnityEngine;

/// <summary>
/// Holds the parts of the built scene that a caller may want to reach; Build sets every field and
/// returns the instance.
/// </summary>
public class DemoScene
{
    /// <summary>
    /// Layer number given to the ground box; the proximity mine's mask leaves out exactly this
    /// layer, so the two must stay in step.
    /// </summary>
    const int GroundLayer = 8;
    public Explosion_Controller controller;
    public DemoPlayerController player;
    public Camera farCamera;
    public demo_characterAnimation character;
    public Object_Gun gun;
    public Object_Gunsight gunsight;
    public demo_UI ui;
    public sfx_Object_Wind wind;
    public Terrain terrain;

    /// <summary>
    /// Builds everything in one pass, creating each object as it goes: the explosion module with
    /// its pooled prefabs, the cameras, the soldier and gun, the gunsight, the GUI with its section
    /// sets, then the terrain and ground. Later blocks take references from earlier ones (the gun
    /// goes to the player, the sight and the GUI), so the blocks must keep this order.
    /// </summary>
    public static DemoScene Build()
    {
        DemoScene scene = new DemoScene();
        GameObject module = new GameObject("EXPLOSION_Module");
        Explosion_Controller control = scene.controller = module.AddComponent<Explosion_Controller>();
        // These six objects are only created and named; nothing here keeps a reference to them or
        // gives them components.
        foreach (string name in new[] { "_ExplCartridges", "_ExplLabelEffects", "_ExplSoundEffects", "_ExplEffects", "_ExplMiscEffects", "_ExplProjectiles" })
        {
            new GameObject(name);
        }
        control.maxCartridges = 20;
        control.maxLabels = 30;
        control.maxObjects = 6;
        // The default hit label is a prefab with a renderer using the bullet_hole material and an
        // Object_Label.
        control.explosionLabelObject = Label("hit_label", "bullet_hole");
        GameObject cartridge = Prefab("spent_case");
        // The prefab has no collider yet, so Body gives it a 0.05 by 0.05 by 0.15 box and a
        // rigidbody of mass 1.
        Body(cartridge, new Vector3(0.05f, 0.05f, 0.15f), 1);
        control.explosionCartridgeObject = cartridge.transform;
        control.defaultExplosionSound = new[] { Clip("explosion_default", 2) };
        GameObject sound = Prefab("sound_object");
        sound.AddComponent<AudioSource>();
        control.explosionSoundObject = sound.transform;
        control.effectsRegistry = new[] { Effect("shrapnel_spark"), Effect("smoke_puff") };
        // A prefab of its own, separate from the one the cached-debris barrel spawns, though both
        // are named debris_cached and both have stopTime 0.
        control.objectsRegistry = new[] { Debris("debris_cached", 0) };
        control.shaderRegistry = new Shader[0];
        // Pooled objects wait 500 below the module; this floor keeps them from falling forever.
        Solid("pool_floor", new Vector3(0, -502, 0), new Vector3(200, 2, 200));

        scene.wind = new GameObject("WIND_CALCULATOR").AddComponent<sfx_Object_Wind>();
        new GameObject("label_fps");

        GameObject cam = new GameObject("Main Camera");
        // Camera.main returns the first enabled camera tagged MainCamera, and this is the only
        // tagged one, so it is the camera Camera.main finds.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<sfx_Camera_Shake>();
        scene.player = cam.AddComponent<DemoPlayerController>();
        // Level with the aim height, so the centre ray runs straight out over the sections.
        scene.player.camHeight = 4.5f;
        GameObject far = new GameObject("Far Camera");
        scene.farCamera = far.AddComponent<Camera>();
        // Disabled and untagged, so Camera.main never picks it; with depth -1 it sits below the
        // main camera, whose depth is left at 0, when switched on.
        scene.farCamera.enabled = false;
        scene.farCamera.depth = -1;
        // From x 285, 8 high and about 31 units to the side, it looks at the middle tank of the
        // second tutorial at (300, 5, -0.85).
        far.transform.position = new Vector3(285, 8, 30);
        far.transform.LookAt(new Vector3(300, 5, -0.85f));

        GameObject soldier = new GameObject("Soldier");
        // A turn of 90 degrees about y points the soldier's forward along +x, the direction in
        // which the sections are laid out.
        soldier.transform.eulerAngles = new Vector3(0, 90, 0);
        // The box is 6 tall with its centre lifted 3, so it spans from the soldier's feet to 6
        // above them instead of reaching half below ground.
        Solid(soldier, new Vector3(1, 6, 1)).center = new Vector3(0, 3, 0);
        scene.character = soldier.AddComponent<demo_characterAnimation>();
        Animation anim = soldier.AddComponent<Animation>();
        AddClip(anim, "intro_idle", 4);
        AddClip(anim, "restRifle", 2);
        AddClip(anim, "aimRifle", 0.5f);
        AddClip(anim, "fireRifle", 0.2f);
        // Events come in name-and-time pairs: GunDropMag fires 0.4 seconds and GunAttachMag 1.2
        // seconds into the 1.8-second clip.
        AddClip(anim, "reloadRifle", 1.8f, "GunDropMag", 0.4f, "GunAttachMag", 1.2f);
        AddClip(anim, "cockRifle", 0.6f, "GunCycleBolt", 0.3f);
        soldier.AddComponent<FPSInputController>();
        // Chain nests each bone in the one before and returns the last, so neck is Bip01 Neck,
        // seven levels below the soldier, with every link at zero offset.
        Transform neck = Chain(soldier.transform, "Bip01", "Bip01 Pelvis", "Bip01 Spine", "Bip01 Spine1", "Bip01 Spine2", "Bip01 Spine3", "Bip01 Neck");
        Transform head = Chain(neck, "Bip01 Head");
        foreach (string part in new[] { "Bip01 EyeLeft", "Bip01 EyeRight", "Bip01 EyeLidLeft", "Bip01 EyeLidRight" }) Chain(head, part);
        Transform prop = Chain(neck, "Bip01 R Clavicle", "Bip01 R UpperArm", "Bip01 R Forearm", "Bip01 R Hand", "Bip01 Prop");
        // All links above have zero offset, so with the soldier at the origin and turned 90
        // degrees, this local offset puts the prop at about (0.8, 4.4, -0.3) in the world, 0.1
        // below the camHeight of 4.5.
        prop.localPosition = new Vector3(0.3f, 4.4f, 0.8f);
        scene.gun = Gun(prop);
        scene.player.cameraTarget = soldier.transform;
        scene.player.currentGunObject = scene.gun;

        // The rear mode sets the reticle's local x and y as its offset from the centre ray.
        GameObject sight = Child(cam.transform, "gunsight", new Vector3(0, 0.2f, 0));
        sight.AddComponent<Renderer>().sharedMaterial = Mat("reticle");
        scene.gunsight = sight.AddComponent<Object_Gunsight>();
        scene.gunsight.gunObject = scene.gun.transform;

        GameObject game = new GameObject("_GAME");
        demo_UI ui = scene.ui = game.AddComponent<demo_UI>();
        // Reflection walks every public field of demo_UI and fills each Texture2D one with a blank
        // 4 by 4 texture named after the field, so no texture field is left null and a drawn
        // texture reports its field's name.
        foreach (FieldInfo f in typeof(demo_UI).GetFields())
        {
            if (f.FieldType == typeof(Texture2D)) f.SetValue(ui, Tex(f.Name));
        }
        ui.demoGUI = new GUISkin();
        ui.gunObject = scene.gun.transform;
        ui.farCameraObject = far.transform;
        // Stored by index: 0 stays null, 1 to 4 hold the four tutorial sets and 5 the gun range,
        // each built now under a Prefab root.
        ui.spawnObjects = new[] { null, Tutorial1(), Tutorial2(), Tutorial3(), Tutorial4(), GunRange() };

        GameObject land = new GameObject("Terrain");
        scene.terrain = land.AddComponent<Terrain>();
        land.AddComponent<TerrainHack>();
        land.AddComponent<demo_TerrainHack>();
        // The box is 4000 by 4000 and 1 thick, centred at y -0.5, so its top face is at y 0, the
        // height that the sections' positions and sizes are reckoned from.
        Solid("Ground", new Vector3(0, -0.5f, 0), new Vector3(4000, 1, 4000)).layer = GroundLayer;
        return scene;
    }

    // The first tutorial: one target whose hits leave labels.
    static Transform Tutorial1()
    {
        GameObject set = Prefab("Tutorial1");
        // Ahead(30, 0, 4.5) gives this same point, so the target stands 30 units straight down the
        // centre ray, its 5-tall face centred at aim height.
        GameObject target = Solid(set.transform, "Target", new Vector3(30, 4.5f, -0.85f), new Vector3(0.5f, 5, 5));
        Detonation_Type_Projectile hits = target.AddComponent<Detonation_Type_Projectile>();
        hits.detonationChance = 0;
        hits.targetHardness = 0.5f;
        hits.customHitLabel = Label("target_hole", "bullet_hole_paper");
        return set.transform;
    }

    // The second tutorial: tanks far out that blow up when shot, heard late and faint.
    static Transform Tutorial2()
    {
        GameObject set = Prefab("Tutorial2");
        // The middle tank sits on the aim line at z -0.85 and the other two 20 units to either
        // side, all 300 units out.
        foreach (float z in new[] { -0.85f, 20, -20 })
        {
            GameObject tank = Solid(set.transform, "Fuel Tank", new Vector3(300, 5, z), new Vector3(4, 10, 6));
            // Radius 20 and power 2000, with the explosion_far clip instead of the default one and
            // camera shake set to 0.5.
            Explosive(tank, 20, 2000, "explosion_far").cameraShake = 0.5f;
            tank.AddComponent<Detonation_Type_Projectile>().detonationChance = 1;
        }
        return set.transform;
    }

    // The third tutorial: barrels from left to right, one effect each, and one with them all.
    static Transform Tutorial3()
    {
        GameObject set = Prefab("Tutorial3");
        string[] names = { "Shrapnel Barrel", "Smoke Barrel", "Debris Barrel", "Cached Debris Barrel", "Force Barrel", "Complete Barrel" };
        for (int i = 0; i < names.Length; i++)
        {
            // Six barrels stand 41 units out, 6 degrees apart, from straight ahead to 30 degrees
            // right; a centre height of 3 stands each 6-tall box on the ground.
            GameObject barrel = Solid(set.transform, names[i], Ahead(41, 6 * i, 3), new Vector3(2, 6, 2));
            barrel.AddComponent<Detonation_Type_Projectile>().detonationChance = 1;
            // The force and complete barrels (i 4 and 5) get power 6000; the other four get 200.
            Explosion_Object blast = Explosive(barrel, 12, i >= 4 ? 6000 : 200, "explosion_default");
            // The complete barrel, index 5, gets the shrapnel, smoke trails and new-object debris
            // of 0 to 2 and the light and crate of 4, but not the cached spawn of 3.
            if (i == 0 || i == 5) Shrapnel(barrel);
            if (i == 1 || i == 5) barrel.AddComponent<Action_Type_SmokeTrails>().smokeTrailType = SmokeTrail();
            if (i == 2 || i == 5) Spawner(barrel, objectSpawnType.newObject, Debris("debris", 2));
            if (i == 3) Spawner(barrel, objectSpawnType.cacheObject, Debris("debris_cached", 0));
            if (i >= 4)
            {
                barrel.AddComponent<Light>().enabled = false;
                blast.lightOnTime = 0.3f;
                // Beside the barrel, in the shooter's sight.
                GameObject crate = Solid(set.transform, "Crate", Ahead(42, 6 * i + 4, 0.5f), Vector3.one);
                // Solid already gave the crate a collider, so Body only adds a rigidbody of mass
                // 5.
                Body(crate, Vector3.one, 5);
                // A shot pushes the crate along its path; the bullet, left at its hit point until it
                // goes, strikes it again as it moves off, so it leaves at a few units a second.
                Detonation_Type_Projectile shot = crate.AddComponent<Detonation_Type_Projectile>();
                shot.detonationChance = 0;
                shot.addForce = 150;
            }
        }
        return set.transform;
    }

    // The fourth tutorial: barrels close together whose charges set each other off.
    static Transform Tutorial4()
    {
        GameObject set = Prefab("Tutorial4");
        for (int i = 0; i < 5; i++)
        {
            // z runs -6.85, -3.85, -0.85, 2.15, 5.15: the centres are 3 apart with the middle
            // barrel on the aim line, leaving 1-unit gaps between the 2-wide barrels.
            GameObject body = Solid(set.transform, "Chain Barrel", new Vector3(40, 3, -0.85f + 3 * (i - 2)), new Vector3(2, 6, 2));
            // Body finds the collider from Solid and only adds a mass-10 rigidbody.
            Body(body, new Vector3(2, 6, 2), 10);
            // The explosive parts go on a child at zero offset rather than on the barrel itself;
            // the child has no collider of its own.
            GameObject charge = Child(body.transform, "charge", Vector3.zero);
            Explosive(charge, 10, 1000, "explosion_default");
            charge.AddComponent<Detonation_Type_Force>().detonateOnForce = 400;
            charge.AddComponent<Detonation_Type_Projectile>().detonationChance = 1;
            // This overrides the 30 that Shrapnel sets.
            Shrapnel(charge).shrapnelAmount = 20;
        }
        return set.transform;
    }

    // The gun range: targets, and a charge for each of the other triggers.
    static Transform GunRange()
    {
        GameObject set = Prefab("GunRange");
        for (int i = 0; i < 3; i++)
        {
            // Targets stand at 30, 65 and 100 units, turned 0, 6 and 12 degrees right, each 4 tall
            // and centred at aim height.
            Solid(set.transform, "Range Target", Ahead(30 + 35 * i, 6 * i, 4.5f), new Vector3(0.5f, 4, 4)).AddComponent<Detonation_Type_Projectile>().detonationChance = 0;
        }
        // Charge makes a unit cube with blast radius 10 and power 1500.
        GameObject timed = Charge(set, "Timed Charge", new Vector3(40, 0.5f, 15));
        timed.AddComponent<Detonation_Type_Timer>().timerDelay = 10;
        GameObject mine = Charge(set, "Proximity Mine", new Vector3(0, 0.25f, 10));
        Detonation_Type_Proximity proximity = mine.AddComponent<Detonation_Type_Proximity>();
        // Looks all around, and not at the ground's layer.
        proximity.detectDegrees = 360;
        // With GroundLayer 8, 1 << 8 is 256, and its complement sets every layer bit except bit 8,
        // so the ground's layer is the only one left out.
        proximity.detectLayers = ~(1 << GroundLayer);
        GameObject heated = Charge(set, "Heated Charge", new Vector3(40, 0.5f, 20));
        heated.AddComponent<Detonation_Type_Heat>().heatRate = 40;
        // Placed 30 up and given a rigidbody, so it falls onto the ground box.
        GameObject dropped = Charge(set, "Dropped Charge", new Vector3(40, 30, 25));
        Body(dropped, Vector3.one, 5);
        dropped.AddComponent<Detonation_Type_Impact>().impactThreshold = 15;
        GameObject armed = Charge(set, "Armed Charge", new Vector3(40, 0.5f, 30));
        armed.GetComponent<Explosion_Object>().requireArming = true;
        Detonation_Type_Arming arming = armed.AddComponent<Detonation_Type_Arming>();
        arming.armByDelay = 5;
        arming.detonateWhenArmed = true;
        GameObject crate = Solid(set.transform, "Falling Crate", new Vector3(-4, 12, 5), Vector3.one);
        Body(crate, Vector3.one, 5);
        // Drops from 12 up onto the ground with a collision-type sound attached.
        Sound(crate, SoundActionType.collision, "thud");
        Sound(Solid(set.transform, "Radio", new Vector3(-14, 1, 4), Vector3.one), SoundActionType.near, "radio").minimumDistance = 15;
        return set.transform;
    }

    // A point out from the aim point over the character, turned right by the given degrees: the
    // centre ray passes through it when the camera is turned that far.
    static Vector3 Ahead(float distance, float degrees, float height)
    {
        // The base point is the aim line at the given height; turning forward by 90 plus the
        // degrees about up carries it onto +x at 0 degrees and toward -z for more. For Ahead(41,
        // 12, 3) the angle is 102, the direction about (0.978, 0, -0.208), and the point about
        // (40.1, 3, -9.4).
        return new Vector3(0, height, -0.85f) + Quaternion.AngleAxis(90 + degrees, Vector3.up) * Vector3.forward * distance;
    }

    /// <summary>
    /// Builds the rifle as a child of the prop bone, with its sound clips, mount points, muzzle
    /// flash, projectile prefabs and three magazine prefabs.
    /// </summary>
    static Object_Gun Gun(Transform prop)
    {
        GameObject go = Child(prop, "AK47", Vector3.zero);
        Object_Gun gun = go.AddComponent<Object_Gun>();
        gun.label = "AK47";
        gun.attachToBone = prop;
        gun.firingModes = new float[] { 1, 3, 0 };
        gun.currentLoadingType = LoadingType.full_automatic;
        gun.firingSound = Clip("ak_fire", 0.4f);
        gun.cockingSound = Clip("ak_cock", 0.5f);
        gun.safetySound = Clip("ak_safety", 0.2f);
        gun.emptySound = Clip("ak_empty", 0.2f);
        gun.reloadingSound = Clip("ak_reload", 0.8f);
        gun.barrelObject = Child(go.transform, "barrel", new Vector3(0, 0, 0.8f)).transform;
        gun.breachObject = Child(go.transform, "breach", new Vector3(0, 0.05f, 0.1f)).transform;
        // Turned to the gun's right, so spent cases leave sideways.
        gun.breachObject.localEulerAngles = new Vector3(0, 90, 0);
        gun.magazineObject = Child(go.transform, "magazine", new Vector3(0, -0.2f, 0.2f)).transform;
        gun.boltObject = Child(go.transform, "bolt", new Vector3(0, 0.08f, 0)).transform;
        gun.sightViewObject = Child(go.transform, "sight_view", new Vector3(0, 0.2f, -0.4f)).transform;
        GameObject flash = Child(gun.barrelObject, "muzzle_flash", Vector3.zero);
        flash.AddComponent<Light>().enabled = false;
        // The muzzle flash is an Explosion_Object with zero power and shake, no sounds, a 0.5
        // radius and dieOnDetonation off.
        Explosion_Object flashBlast = flash.AddComponent<Explosion_Object>();
        flashBlast.dieOnDetonation = false;
        flashBlast.emitSound = false;
        flashBlast.isPassive = false;
        flashBlast.cameraShake = 0;
        flashBlast.explosivePower = 0;
        flashBlast.explosiveRadius = 0.5f;
        flashBlast.lightOnTime = 0.05f;
        flashBlast.explosionSounds = new AudioClip[0];
        gun.muzzleFlashObjects = new[] { flash.transform };
        Transform ball = Projectile("bullet_762", AmmunitionType._762x39, TracerType.none);
        Transform tracer = Projectile("tracer_762", AmmunitionType._762x39, TracerType.bright_tracer);
        Transform fast = Projectile("bullet_545", AmmunitionType._545x39, TracerType.dim_tracer);
        // Only the 5.45 prefab gets a flyby sound.
        sfx_Object_Sound flyby = Sound(fast.gameObject, SoundActionType.bullet, "flyby");
        flyby.minimumSpeed = 500;
        flyby.maxSoundRange = 100;
        gun.magazineLoading = new[]
        {
            Magazine("7.62 ball", i => ball),
            Magazine("7.62 tracer every third", i => i % 3 == 2 ? tracer : ball),
            Magazine("5.45 dim tracer", i => fast),
        };
        // Same offset as the magazine mount, 0.2 below and 0.2 ahead.
        GameObject attached = Child(go.transform, "mag_attached", new Vector3(0, -0.2f, 0.2f));
        attached.AddComponent<Renderer>();
        gun.currentMagazinePrefab = attached.transform;
        return gun;
    }

    /// <summary>
    /// Builds a magazine prefab whose 30 round slots are filled by calling round with each index
    /// from 0 to 29, plus a full and an empty model prefab, each with a renderer and a 0.5-mass
    /// rigidbody.
    /// </summary>
    static Transform Magazine(string label, System.Func<int, Transform> round)
    {
        GameObject go = Prefab("magazine " + label);
        Object_Magazine mag = go.AddComponent<Object_Magazine>();
        mag.label = label;
        mag.magazineLoading = new Transform[30];
        for (int i = 0; i < 30; i++) mag.magazineLoading[i] = round(i);
        foreach (bool full in new[] { true, false })
        {
            GameObject model = Prefab(full ? "mag_full" : "mag_empty");
            model.AddComponent<Renderer>();
            Body(model, new Vector3(0.1f, 0.3f, 0.1f), 0.5f);
            if (full) mag.magazinePrefabFull = model.transform; else mag.magazinePrefabEmpty = model.transform;
        }
        return go.transform;
    }

    static Transform Projectile(string name, AmmunitionType ammunition, TracerType tracer)
    {
        GameObject go = Prefab(name);
        // Layer 2 is Unity's built-in Ignore Raycast layer, so raycasts that use the default
        // layers pass over the bullets.
        go.layer = 2;
        Object_Projectile projectile = go.AddComponent<Object_Projectile>();
        projectile.usingAmmunitionType = ammunition;
        projectile.usingTracerType = tracer;
        // Each round is itself a small blast: radius 1, power 20, the impact clip.
        Explosive(go, 1, 20, "impact");
        // Explosive added a renderer but no collider, so Body adds a 0.05 by 0.05 by 0.1 box and a
        // mass-2.5 rigidbody.
        Body(go, new Vector3(0.05f, 0.05f, 0.1f), 2.5f);
        go.AddComponent<Light>();
        go.AddComponent<TrailRenderer>();
        return go.transform;
    }

    static Transform SmokeTrail()
    {
        GameObject go = Prefab("smoke_trail");
        go.AddComponent<TrailRenderer>().sharedMaterial = Mat("smoke");
        go.AddComponent<Object_SmokeTrail>();
        Body(go, new Vector3(0.2f, 0.2f, 0.2f), 1);
        return go.transform;
    }

    static Transform Debris(string name, float stopTime)
    {
        GameObject go = Prefab(name);
        go.AddComponent<Renderer>();
        go.AddComponent<Object_Debris>().stopTime = stopTime;
        Body(go, new Vector3(0.3f, 0.3f, 0.3f), 1);
        return go.transform;
    }

    static Transform Effect(string name)
    {
        GameObject go = Prefab(name);
        // Particles live 2 seconds instead of the component's default 5.
        go.AddComponent<ParticleSystem>().startLifetime = 2;
        return go.transform;
    }

    static Transform Label(string name, string material)
    {
        GameObject go = Prefab(name);
        go.AddComponent<Renderer>().sharedMaterial = Mat(material);
        go.AddComponent<Object_Label>();
        return go.transform;
    }

    static GameObject Charge(GameObject set, string name, Vector3 position)
    {
        GameObject go = Solid(set.transform, name, position, Vector3.one);
        Explosive(go, 10, 1500, "explosion_default");
        return go;
    }

    static Explosion_Object Explosive(GameObject go, float radius, float power, string sound)
    {
        // Adds a renderer only when the object lacks one, so an existing renderer and its material
        // are kept.
        if (go.renderer == null) go.AddComponent<Renderer>();
        Explosion_Object blast = go.AddComponent<Explosion_Object>();
        blast.explosiveRadius = radius;
        blast.explosivePower = power;
        // Each call creates a new 2-second clip, so blasts that share a sound name still get
        // separate clip objects.
        blast.explosionSounds = new[] { Clip(sound, 2) };
        return blast;
    }

    static Action_Type_Shrapnel Shrapnel(GameObject go)
    {
        Action_Type_Shrapnel shrapnel = go.AddComponent<Action_Type_Shrapnel>();
        shrapnel.shrapnelAmount = 30;
        // Each call makes a new effect prefab, separate from the effectsRegistry entry of the same
        // name.
        shrapnel.shrapnelEffect = Effect("shrapnel_spark");
        return shrapnel;
    }

    static void Spawner(GameObject go, objectSpawnType type, Transform debris)
    {
        Action_Type_SpawnObject spawner = go.AddComponent<Action_Type_SpawnObject>();
        spawner.spawnType = type;
        spawner.spawnObject = new[] { debris };
        spawner.randomSpawnRadius = 1;
    }

    static sfx_Object_Sound Sound(GameObject go, SoundActionType type, string clip)
    {
        sfx_Object_Sound sound = go.AddComponent<sfx_Object_Sound>();
        sound.currentSoundActionType = type;
        sound.SoundFile = new[] { Clip(clip, 0.5f) };
        return sound;
    }

    static void AddClip(Animation anim, string name, float length, params object[] events)
    {
        AnimationClip clip = new AnimationClip { name = name, length = length };
        // Events are read as pairs, the name at i and the time at i + 1, so the count must be
        // even. Times must be float literals such as 0.4f, since unboxing a boxed double as float
        // throws InvalidCastException. Every event carries floatParameter 3.
        for (int i = 0; i < events.Length; i += 2)
        {
            clip.AddEvent(new AnimationEvent { functionName = (string)events[i], time = (float)events[i + 1], floatParameter = 3 });
        }
        anim.AddClip(clip, name);
    }

    static Transform Chain(Transform parent, params string[] names)
    {
        // Each name becomes a child of the previous link at zero offset; the last link is
        // returned, or parent itself if no names are given.
        foreach (string name in names) parent = Child(parent, name, Vector3.zero).transform;
        return parent;
    }

    static GameObject Child(Transform parent, string name, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        // Resets the rotation after parenting, so the child lines up with its parent.
        go.transform.localRotation = Quaternion.identity;
        return go;
    }

    static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        go.isAsset = true;
        return go;
    }

    static GameObject Solid(string name, Vector3 position, Vector3 size) { return Solid(null, name, position, size); }
    static GameObject Solid(Transform parent, string name, Vector3 position, Vector3 size)
    {
        // With a parent, Child has already set the local position and setting it again changes
        // nothing; without one, localPosition is the world position.
        GameObject go = parent != null ? Child(parent, name, position) : new GameObject(name);
        go.transform.localPosition = position;
        Solid(go, size);
        return go;
    }
    static BoxCollider Solid(GameObject go, Vector3 size)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    static void Body(GameObject go, Vector3 size, float mass)
    {
        // Adds a box only when the object has no collider yet, so for objects made by Solid the
        // size argument is ignored and only the rigidbody is added.
        if (go.collider == null) Solid(go, size);
        go.AddComponent<Rigidbody>().mass = mass;
    }

    /// <summary>
    /// The clip is mono at 44100 Hz with seconds times 44100 samples: 2 seconds gives 88200
    /// samples, and its length reads back as 2.
    /// </summary>
    static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }
    /// <summary>
    /// A material with no shader, only a name.
    /// </summary>
    static Material Mat(string name) { return new Material((Shader)null) { name = name }; }
    static Texture2D Tex(string name) { return new Texture2D(4, 4) { name = name }; }
}
