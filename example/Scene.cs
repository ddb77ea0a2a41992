// The scene that the Unity editor would have held, built in code: its objects, their components and
// the fields that the inspector would have wired. The prefabs are inactive templates.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using Wiring = System.Collections.Generic.Dictionary<string, object>;

/// <summary>
/// Build fills these fields. Program reads stats, panel and camera each time it prints, and gammas
/// and monomers keep the ring sites and oligomer monomers in creation order.
/// </summary>
public class Scene
{
    /// <summary>
    /// The 13 gamma sites sit around this point on a horizontal circle of RingRadius. Site 1 has no
    /// turn and lands at (0, -50, 15).
    /// </summary>
    public static readonly Vector3 RingCenter = new Vector3(0, -50, 0);
    public const float RingRadius = 15f;

    // The statistics panel: each text object's label and the Stats_Manager_Global field that holds it.
    static readonly (string label, string field)[] PanelFields =
    {
        ("Iterations", "iterations_Obj"), ("Max MT length", "maxMTLength_Obj"), ("Dimer count", "dimerCount_Obj"),
        ("Bond affinity", "bondAffinity_Obj"), ("Bond break probability", "bondBreakProb_Obj"),
        ("Dehydrolysis delay", "dehydroDelay_Obj"), ("Max break iterations", "maxBreakIter_Obj"),
        ("GTP count", "gtpCountSet_Obj"), ("GDP to GTP delay", "gdp2gtpDelay_Obj"), ("Max iterations", "maxIters_Obj"),
        ("Save file", "saveFileName_Obj"), ("Inactive dimers", "inactiveDimers_Obj"), ("Active dimers", "activeDimers_Obj"),
        ("Bonded dimers", "bondedDimers_Obj"), ("Dehydrolysed dimers", "deHydroDimers_Obj"),
        ("Active tubule dimers", "activeTubuleDimers_Obj"), ("GTP", "gtpCount_Obj"), ("GDP", "gdpCount_Obj"),
        ("Longest protofilament", "maxProtoLength_Obj"), ("Microtubule length", "microTubuleLength_Obj"),
    };

    public GameObject gameManager, environment, dimerPrefab, gtpPrefab, dummy, frame;
    public Stats_Manager_Global stats;
    public Camera camera;
    public readonly List<(string label, GameObject text)> panel = new List<(string, GameObject)>();
    public readonly List<GameObject> gammas = new List<GameObject>();
    public readonly List<GameObject> monomers = new List<GameObject>();

    // Builds the scene inactive and then activates it, so that Awake runs in the order of creation:
    // the GameManager first, as the others read the configuration that its Awake receives.
    public static Scene Build(bool testMode)
    {
        var scene = new Scene();
        // The root is a parentless, inactive template. Every Child made under it stays out of
        // Awake, the fixed steps and trigger checks until the root is activated at the end.
        var root = Template("Scene", "Untagged");
        scene.gameManager = Child(root, "GameManager", null, Vector3.zero);
        // Added bare rather than through Add, so none of its public fields is wired and it gets no
        // placeholder materials.
        scene.gameManager.AddComponent<GameManager>();
        // Both prefabs are parentless templates, not children of root, so activating root leaves
        // them inactive. TrialInitialize reaches them only through its wiring.
        scene.dimerPrefab = Dimer();
        scene.gtpPrefab = Gtp();

        scene.environment = Child(root, "Environment", "Environment", Vector3.zero);
        Add(scene.environment, typeof(TrialInitialize), new Wiring
        {
            ["agent_Dimer_PF"] = scene.dimerPrefab, ["agent_GTP_PF"] = scene.gtpPrefab,
            ["gameManager_Obj"] = scene.gameManager, ["testMode"] = testMode,
        });

        scene.dummy = Child(root, "DummyGO", "DummyGO", Vector3.zero);
        // The sites are 360/13 ≈ 27.7 degrees apart. Each gamma is turned by the same rotation
        // that places it, so its local z axis points from RingCenter toward it.
        for (int i = 0; i < 13; i++)
        {
            Quaternion facing = Quaternion.Euler(0, i * 360f / 13, 0);
            GameObject gamma = Child(root, "Gamma " + (i + 1), "Gamma-Bond1-P" + (i + 1), RingCenter + facing * new Vector3(0, 0, RingRadius));
            gamma.transform.rotation = facing;
            // Kinematic, so Rigidbody.Step never moves it. Its radius-10 sphere is a trigger, so
            // it pairs with any collider on another body whose centre comes closer than 10 plus
            // that collider's radius.
            Body(gamma, true);
            Sphere(gamma, 10, true);
            // Every gamma's bond1_Obj starts at the one shared DummyGO.
            Add(gamma, typeof(Bond1_State_Manager_Gamma), new Wiring { ["bond1_Obj"] = scene.dummy });
            scene.gammas.Add(gamma);
        }

        GameObject statistics = Child(root, "Statistics", null, Vector3.zero);
        var statsWiring = new Wiring { ["gameManager_Obj"] = scene.gameManager };
        // Each label gets its own text object. The field name keys that object in statsWiring, so
        // Stats_Manager_Global receives all of them through Add, while panel keeps the label for
        // printing.
        foreach (var (label, field) in PanelFields)
        {
            GameObject text = Child(statistics, label, null, Vector3.zero);
            text.AddComponent<TextMeshProUGUI>();
            statsWiring[field] = text;
            scene.panel.Add((label, text));
        }
        scene.stats = (Stats_Manager_Global)Add(statistics, typeof(Stats_Manager_Global), statsWiring);

        // The frame sits 700 above the origin and the camera 2500 behind it along z at the same
        // height. viewPoint1 gets the Camera component, not its object.
        scene.frame = Child(root, "Simulation frame", null, new Vector3(0, 700, 0));
        GameObject view = Child(root, "Main Camera", null, new Vector3(0, 700, -2500));
        scene.camera = view.AddComponent<Camera>();
        Add(view, typeof(CameraGUIControl), new Wiring { ["viewPoint1"] = scene.camera, ["simulationFrame_Obj"] = scene.frame });

        // Oligomer model: a beta above an alpha, and two alphas one above the other; in each pair,
        // the upper one's bond site 1 lies within attraction range of the lower one's site 2.
        scene.monomers.Add(Monomer(root, "Alpha", new Vector3(300, 0, 0)));
        // The beta's bond 1 is at (300, 22, 0) and the lower alpha's bond 2 at (300, 8, 0), 14
        // apart. Their radius-5 zones (sum 10) do not touch, but each radius-20 attraction sphere
        // reaches the other's zone (20 + 5 = 25). The alpha pair at x = 400 is spaced the same
        // way.
        scene.monomers.Add(Monomer(root, "Beta", new Vector3(300, 30, 0)));
        scene.monomers.Add(Monomer(root, "Alpha", new Vector3(400, 0, 0)));
        scene.monomers.Add(Monomer(root, "Alpha", new Vector3(400, -30, 0)));

        // Awake walks root's components and then each active child in the order it was added:
        // GameManager, Environment, DummyGO, the 13 gammas, Statistics, the frame, the camera and
        // the four monomers.
        root.SetActive(true);
        return scene;
    }

    // Upside down (as TrialInitialize's test placement is), bond zone 1 points down to the ring and zone 2 up.
    static GameObject Dimer()
    {
        // As an inactive template, it is found by no tag search and gets no messages until
        // Instantiate copies it.
        GameObject dimer = Template("Dimer", "Dimer");
        Body(dimer, false);
        Sphere(dimer, 5, false);
        // The dimer's own DummyGO. All four bondNDimer_Obj fields start pointing at it.
        GameObject dummy = Child(dimer, "DummyGO", "DummyGO", Vector3.zero);
        // Alpha and beta sit 24.5 above and below the centre, and bond zones 1 and 2 sit at twice
        // that, ±49, past each end.
        GameObject alpha = Child(dimer, "Alpha", null, new Vector3(0, 24.5f, 0));
        GameObject beta = Child(dimer, "Beta", null, new Vector3(0, -24.5f, 0));
        alpha.AddComponent<Renderer>();
        beta.AddComponent<Renderer>();
        // One dictionary serves every script on the dimer. Add skips keys that match no public
        // field of a script, so it can carry every spelling any of them declares.
        var wiring = new Wiring
        {
            ["stateManager_Obj"] = dimer, ["state_manager_Obj"] = dimer, ["State_Manager_Obj"] = dimer,
            ["Actions_Manager_Obj"] = dimer, ["bodyActuator_Obj"] = dimer, ["dimerThisBody_Obj"] = dimer,
            ["thisBody_Obj"] = dimer, ["dimerBody_Obj"] = dimer, ["alpha_Obj"] = alpha, ["beta_Obj"] = beta,
            ["dummyGO_Obj"] = dummy, ["bond1Dimer_Obj"] = dummy, ["bond2Dimer_Obj"] = dummy,
            ["bond3Dimer_Obj"] = dummy, ["bond4Dimer_Obj"] = dummy,
        };
        // Each zone's script is wired before its own key is added, so it sees only the bond keys
        // set above it. Bond1_Sense_Dimer sees none of the four.
        wiring["bond1_Obj"] = Zone(dimer, "Bond1", null, new Vector3(0, 49, 0), 20, typeof(Bond1_Sense_Dimer), wiring);
        wiring["bond2_Obj"] = Zone(dimer, "Bond2", "Dimer-Bond2", new Vector3(0, -49, 0), 10, typeof(Bond2_State_Manager_Dimer), wiring);
        // Zones 3 and 4 lie 6 to either side with radius 5, so they overlap. Every zone resolves
        // to the dimer's Rigidbody, so Triggers never pairs zones of one dimer.
        wiring["bond3_Obj"] = Zone(dimer, "Bond3", null, new Vector3(6, 0, 0), 5, typeof(Bond3_Sense_Dimer), wiring);
        wiring["bond4_Obj"] = Zone(dimer, "Bond4", null, new Vector3(-6, 0, 0), 5, typeof(Bond4_Sense_Dimer), wiring);
        Zone(dimer, "Body sense", null, Vector3.zero, 25, typeof(Body_Sense_Dimer), wiring);
        // Added after all the zones, so these four scripts see all four bond keys.
        foreach (Type script in new[] { typeof(States_Manager_Dimer), typeof(Actions_Manager_Dimer), typeof(BT_Manager_Dimer), typeof(body_Actuate_Dimer) })
        {
            Add(dimer, script, wiring);
        }
        return dimer;
    }

    static GameObject Gtp()
    {
        // A solid radius-3 sphere. It meets others in Triggers only when the other collider is a
        // trigger on another body.
        GameObject gtp = Template("GTP", "GTP");
        Body(gtp, false);
        Sphere(gtp, 3, false);
        GameObject structure = Child(gtp, "Structure", null, Vector3.zero);
        var wiring = new Wiring
        {
            ["body_Actuate_Obj"] = gtp, ["state_Manager_Obj"] = gtp, ["gtp_Body_Obj"] = gtp, ["gtp_Structure_Obj"] = structure,
            ["Actions_Manager_Obj"] = gtp, ["State_Manager_Obj"] = gtp, ["thisBody_Obj"] = gtp,
        };
        foreach (Type script in new[] { typeof(State_Manager_GTP), typeof(Action_Manager_GTP), typeof(BT_Manager_GTP), typeof(Body_Actuate_GTP) })
        {
            Add(gtp, script, wiring);
        }
        // Runs after Add, so it takes the material as wired. A public Material field missing from
        // the wiring holds a placeholder named after that field.
        structure.AddComponent<Renderer>().material = gtp.GetComponent<Action_Manager_GTP>().GDP_Material;
        return gtp;
    }

    // An alpha or beta monomer: bond zone 1 below and zone 2 above, each with a wider attraction sensor.
    static GameObject Monomer(GameObject parent, string kind, Vector3 position)
    {
        // Made with Child under parent rather than as a template, so it wakes with that parent.
        GameObject monomer = Child(parent, kind, null, position);
        Body(monomer, false);
        Sphere(monomer, 4, false);
        var wiring = new Wiring
        {
            ["State_Manager_Obj"] = monomer, ["state_Manager_Obj"] = monomer, ["Actions_Manager_Obj"] = monomer,
            ["Body_Actuate_Obj"] = monomer, ["Body_Sense_Obj"] = monomer,
        };
        bool alpha = kind == "Alpha";
        // Script names are built from kind; for example, Beta gives Bond1_Sense_Beta. Only alpha
        // zones get tags.
        GameObject bond1 = Zone(monomer, "Bond1", alpha ? "Alpha-Bond1" : null, new Vector3(0, -8, 0), 5, Script("Bond1_Sense_" + kind), wiring);
        GameObject bond2 = Zone(monomer, "Bond2", alpha ? "Alpha-Bond2" : null, new Vector3(0, 8, 0), 5, Script("Bond2_Sense_" + kind), wiring);
        // The attraction sphere is a child of the bond zone, at its centre with radius 20 against
        // the zone's 5. It still resolves to the monomer's Rigidbody.
        Zone(bond1, "Attraction", null, Vector3.zero, 20, Script("Bond1_Sensing_Attraction_" + kind), wiring);
        Zone(bond2, "Attraction", null, Vector3.zero, 20, Script("Bond2_Sense_Attraction_" + kind), wiring);
        // Set after the zone scripts are added, so only the seven scripts below see these keys.
        wiring["Bond1_Obj"] = wiring["bond1_Obj"] = wiring["Bond1_Sense_Obj"] = bond1;
        wiring["Bond2_Obj"] = wiring["bond2_Obj"] = wiring["Bond2_Sense_Obj"] = bond2;
        foreach (string script in new[] { "States_Manager_", "Actions_Manager_", "BT_Manager_", "Body_Actuate_", "Sense_Manager_", "Bond1_Actuator_", "Bond2_Actuator_" })
        {
            Add(monomer, Script(script + kind), wiring);
        }
        return monomer;
    }

    /// <summary>
    /// Looks the name up in the assembly that holds GameManager. Passing true makes a name with no
    /// such type throw, so Build stops there.
    /// </summary>
    static Type Script(string name) => typeof(GameManager).Assembly.GetType(name, true);

    /// <summary>
    /// The object is still in Player.objects from its constructor, but inactive objects are skipped
    /// by the player loop and by tag searches.
    /// </summary>
    static GameObject Template(string name, string tag)
    {
        var template = new GameObject(name) { tag = tag };
        template.SetActive(false);
        return template;
    }

    static GameObject Child(GameObject parent, string name, string tag, Vector3 localPosition)
    {
        // The parent is set before localPosition because the parent setter keeps world position.
        // In the other order, the offset would be shifted by the parent's position.
        var child = new GameObject(name) { tag = tag ?? "Untagged" };
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    // A trigger sphere under parent, with its script.
    static GameObject Zone(GameObject parent, string name, string tag, Vector3 localPosition, float radius, Type script, Wiring wiring)
    {
        GameObject zone = Child(parent, name, tag, localPosition);
        Sphere(zone, radius, true);
        Add(zone, script, wiring);
        return zone;
    }

    static void Body(GameObject obj, bool kinematic)
    {
        // With drag 1 and the 0.02 step, Rigidbody.Step keeps 1 - 1 × 0.02 = 0.98 of the velocity
        // each fixed step.
        var body = obj.AddComponent<Rigidbody>();
        body.isKinematic = kinematic;
        body.drag = 1f;
    }

    static void Sphere(GameObject obj, float radius, bool trigger)
    {
        var sphere = obj.AddComponent<Collider>();
        sphere.radius = radius;
        sphere.isTrigger = trigger;
    }

    // Adds the script and wires its public fields by name, as the inspector would; materials are blank placeholders.
    static Component Add(GameObject obj, Type script, Wiring wiring)
    {
        Component component = obj.AddComponent(script);
        // Reads public instance fields, including inherited ones. Properties and non-public fields
        // are never set here.
        foreach (FieldInfo field in script.GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // Names must match exactly, case included. A field with no key and no Material type
            // keeps its default.
            if (wiring.TryGetValue(field.Name, out object value))
            {
                field.SetValue(component, value);
            }
            else if (field.FieldType == typeof(Material))
            {
                // The placeholder is named after the field, so an unwired GDP_Material is a
                // Material called GDP_Material.
                field.SetValue(component, new Material(field.Name));
            }
        }
        return component;
    }
}
