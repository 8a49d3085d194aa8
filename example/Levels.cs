// The level prefabs of Game.json (Prefabs/Levels/<Prefab>), built in code. Each is a 10 x 6 room
// with a "Floor", walls, a Spawner on the left and an Exit on the right, plus its own scripts.
using System.Collections.Generic;
using Assets.Scripts.Enemies;
using Assets.Scripts.GUI;
using Assets.Scripts.Level;
using Assets.Scripts.Level.Interactions;
using Assets.Scripts.Level.Lasers;
using Assets.Scripts.Player;
using UnityEngine;
using static Example.Scenes;

namespace Example
{
    /// <summary>
    /// Every level prefab starts from the same room built in Level, and each level adds its own
    /// objects through a builder that is handed the room's root transform.
    /// </summary>
    public static class Levels
    {
        /// <summary>
        /// Each call below registers one prefab path, "Prefabs/Levels/" plus the given name, so the
        /// names here must match the ones the game asks for.
        /// </summary>
        public static void Register()
        {
            Level("Start", Start);
            Level("Decision", Decision);
            // Each laser level has a box to push into a beam, a way through with no death.
            Level("Suicide", root =>
            {
                // The laser sits at x 0 inside the top wall, since y 3.1 lies between that wall's
                // 3.0 and 3.5. The box starts 1.5 units to its left, against the wall's inner
                // face: 2.6 plus half of 0.8 is 3.0.
                Laser(root, 0, 3.1f, -90);
                Box(root, -1.5f, 2.6f);
            });
            Level("PushDeadBodies", root =>
            {
                // Two beams hang at x -1 and 2, and one box starts to the left of each, at -2.5
                // and 1.3, on the same top row as in Suicide.
                Laser(root, -1, 3.1f, -90);
                Laser(root, 2, 3.1f, -90);
                Box(root, -2.5f, 2.6f);
                Box(root, 1.3f, 2.6f);
            });
            Level("Dangerous", Dangerous);
            Level("CloneReflectionAndStuff", CloneReflection);
            Level("TheTruth", TheTruth);
        }

        /// <summary>
        /// Builds the common room, hands its root to build and returns the root as the prefab.
        /// build runs last, so it can find the "Spawner" and "Exit" children by name and move them,
        /// as CloneReflection and TheTruth do, and whatever it adds is made after the room's own
        /// pieces.
        /// </summary>
        private static void Level(string name, System.Action<Transform> build)
        {
            // The factory's returned GameObject, the room's root, is what gets registered under
            // the path.
            Engine.Prefab("Prefabs/Levels/" + name, () =>
            {
                var root = Make(name, null).transform;
                var floor = Make("Floor", root, typeof(SpriteRenderer));
                floor.GetComponent<SpriteRenderer>().sprite = Sprite("Floor");
                floor.transform.localScale = new Vector3(10, 6, 1);
                // The walls are 0.5 thick and centred 0.25 beyond the floor's edges. The top one
                // at y 3.25 spans 3.0 to 3.5, so its inner face meets the 6 unit tall floor at y
                // 3, and the side walls at x ±5.25 meet its 10 unit width at x ±5.
                Solid("Wall", root, 0, 3.25f, 10.5f, 0.5f);
                Solid("Wall", root, 0, -3.25f, 10.5f, 0.5f);
                Solid("Wall", root, -5.25f, 0, 0.5f, 6);
                Solid("Wall", root, 5.25f, 0, 0.5f, 6);
                // The Spawner stands 1 unit in from the left wall's face, and the Exit at x 4.2
                // sits 0.8 from the right one.
                Make("Spawner", root, -4, 0, typeof(Spawner));
                var exit = Make("Exit", root, 4.2f, 0, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Exit));
                exit.GetComponent<SpriteRenderer>().sprite = Sprite("Exit");
                // A trigger collider lets bodies enter the exit instead of being stopped by it.
                exit.GetComponent<BoxCollider2D>().isTrigger = true;
                exit.GetComponent<Exit>().Victory = Sound("Victory");
                exit.transform.localScale = new Vector3(0.6f, 0.6f, 1);
                build(root);
                return root.gameObject;
            });
        }

        /// <summary>A box that stops bodies, w x h units.</summary>
        private static GameObject Solid(string name, Transform parent, float x, float y, float w, float h, string sprite = "Wall")
        {
            // The object gets a SpriteRenderer and a non-trigger BoxCollider2D, and only the
            // transform's scale sets w x h. A caller that rescales it afterwards, as
            // CloneReflection does with its door, changes the solid's size.
            var go = Make(name, parent, x, y, typeof(SpriteRenderer), typeof(BoxCollider2D));
            go.GetComponent<SpriteRenderer>().sprite = Sprite(sprite);
            go.transform.localScale = new Vector3(w, h, 1);
            return go;
        }

        /// <summary>A beam from inside the wall it hangs from, so it covers the whole room.</summary>
        private static GameObject Laser(Transform parent, float x, float y, float angle)
        {
            var laser = Make("Laser", parent, x, y, typeof(LineRenderer), typeof(AudioSource), typeof(LaserEmitter));
            // A z angle of -90 turns the object's local x axis to point down (-y), towards the
            // floor; Dangerous uses -80 to -100 for 10 degrees either side of that.
            laser.transform.localRotation = Quaternion.Euler(0, 0, angle);
            return laser;
        }

        /// <summary>
        /// Makes a power line ending at target. With useWorldSpace off, the points are in the
        /// line's own space and are written in the room's x, y: Decision's line starts at its
        /// switch (-3, 2.5), bends at (2, 2.5) and ends at the door's top edge (2, 0.8). The
        /// returned PowerLineSwitch holds target as its Object, along with the on and off colours.
        /// </summary>
        private static PowerLineSwitch Line(Transform parent, GameObject target, params Vector3[] points)
        {
            var line = Make("PowerLine", parent, typeof(LineRenderer), typeof(PowerLineSwitch));
            var renderer = line.GetComponent<LineRenderer>();
            renderer.useWorldSpace = false;
            renderer.positionCount = points.Length;
            renderer.SetPositions(points);
            var power = line.GetComponent<PowerLineSwitch>();
            power.Object = target;
            power.OnColor = new Color(.51f, .79f, .61f);
            power.OffColor = new Color(.5f, .5f, .5f);
            return power;
        }

        /// <summary>
        /// Makes a trigger switch of 0.8 by 0.8 units at x, y with the given TimeOn. The given
        /// lines' transforms become its PowerLines, so one switch can drive several lines, as each
        /// of Dangerous's two switches drives one.
        /// </summary>
        private static Switch Switch(Transform parent, float x, float y, float timeOn, params PowerLineSwitch[] lines)
        {
            var go = Make("Switch", parent, x, y, typeof(BoxCollider2D), typeof(AudioSource), typeof(Switch));
            go.GetComponent<BoxCollider2D>().isTrigger = true;
            go.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            var s = go.GetComponent<Switch>();
            s.TimeOn = timeOn;
            s.PowerLines = new List<Transform>();
            foreach (var line in lines) s.PowerLines.Add(line.transform);
            s.On = Sprite("SwitchOn");
            s.Off = Sprite("SwitchOff");
            s.OnSound = Sound("SwitchOn");
            s.OffSound = Sound("SwitchOff");
            // The visible switch sprite is a child carrying a ResetableSprite and starts on the
            // Off sprite; the light is a second child with its own sprite.
            s.SwitchImage = Make("SwitchImage", go.transform, typeof(SpriteRenderer), typeof(ResetableSprite)).GetComponent<SpriteRenderer>();
            s.SwitchImage.sprite = s.Off;
            s.LightImage = Make("Light", go.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            s.LightImage.sprite = Sprite("Light");
            return s;
        }

        /// <summary>
        /// A door is a 0.4 by 1.6 unit solid. Its MoveSwitch end position keeps x and replaces only
        /// y with endY, so it slides vertically at speed 20.
        /// </summary>
        private static GameObject Door(Transform parent, float x, float y, float endY)
        {
            var door = Solid("Door", parent, x, y, 0.4f, 1.6f, "Door");
            var move = door.AddComponent<MoveSwitch>();
            move.EndPosition = new Vector3(x, endY);
            move.MoveSpeed = 20;
            return door;
        }

        private static GameObject Box(Transform parent, float x, float y)
        {
            var box = Solid("PushableBox", parent, x, y, 0.8f, 0.8f, "Box");
            // A dynamic body so the player can push it; drag 5 slows it once the push stops.
            box.AddComponent<Rigidbody2D>().drag = 5;
            box.AddComponent<ResetableObject>();
            return box;
        }

        private static void Start(Transform root)
        {
            // The tutorial room: the hint arrow stands 0.9 units above the box and gets the box as
            // RemoveOnMove's TrackedObject.
            var box = Box(root, 0, 1.5f);
            var hint = Make("PushHint", root, 0, 2.4f, typeof(SpriteRenderer), typeof(GuiFader), typeof(RemoveOnMove));
            hint.GetComponent<SpriteRenderer>().sprite = Sprite("Arrow");
            hint.GetComponent<RemoveOnMove>().TrackedObject = box;
            var trigger = Make("TutorialTrigger", root, 0, 1.5f, typeof(BoxCollider2D), typeof(TutorialMessageTrigger));
            trigger.GetComponent<BoxCollider2D>().isTrigger = true;
            // The trigger is centred on the box and is 3 by 2.5 units, so it covers x -1.5 to 1.5
            // and y 0.25 to 2.75 around the box.
            trigger.GetComponent<BoxCollider2D>().size = new Vector2(3, 2.5f);
            trigger.GetComponent<TutorialMessageTrigger>().Message = "tutorial_push";
        }

        /// <summary>The exit is behind a wall whose door the switch opens for a second.</summary>
        private static void Decision(Transform root)
        {
            // The two wall pieces at x 2 span y 0.8 to 3.0 and -3.0 to -0.8, leaving a 1.6 unit
            // gap in the middle that the door fills. endY 1.7 moves the door to span 0.9 to 2.5,
            // beside the upper piece, which opens the gap.
            Solid("Wall", root, 2, 1.9f, 0.4f, 2.2f);
            Solid("Wall", root, 2, -1.9f, 0.4f, 2.2f);
            var door = Door(root, 2, 0, 1.7f);
            var line = Line(root, door, new Vector3(-3, 2.5f), new Vector3(2, 2.5f), new Vector3(2, 0.8f));
            // 1.5 is the switch's TimeOn.
            Switch(root, -3, 2.5f, 1.5f, line);
        }

        /// <summary>Two switches at once power the counter, which turns the gate before the exit.</summary>
        private static void Dangerous(Transform root)
        {
            // The walls at x 3 span y 1 to 3 and -3 to -1, leaving a gap from -1 to 1.
            Solid("Wall", root, 3, 2, 0.4f, 2);
            Solid("Wall", root, 3, -2, 0.4f, 2);
            // The gate pivots at (3, 1), the top of the gap. Its Bar child sits 1 unit below the
            // pivot and is 2 tall, so it fills y -1 to 1. An EndRotation of 90 about z would turn
            // the bar's offset (0, -1) into (1, 0), swinging it up to lie along the gap's top
            // edge.
            var gate = Make("Gate", root, 3, 1, typeof(RotateSwitch));
            gate.GetComponent<RotateSwitch>().EndRotation = new Vector3(0, 0, 90);
            gate.GetComponent<RotateSwitch>().MoveSpeed = 180;
            Solid("Bar", gate.transform, 0, -1, 0.3f, 2, "Door");
            var counter = Make("Counter", root, 1, 0, typeof(SwitchCountRequired));
            Make("SpriteMask", counter.transform, typeof(SpriteMask));
            var count = counter.GetComponent<SwitchCountRequired>();
            count.RequiredCount = 2;
            // Both switch lines end at the counter's position (1, 0), and the counter's own line
            // runs from there to the gate's pivot (3, 1).
            count.PowerLines = new List<Transform> { Line(root, gate, new Vector3(1, 0), new Vector3(3, 0), new Vector3(3, 1)).transform };
            // The switches sit at y 2.2 and -2.2, one in each half of the room on either side of
            // the gap's row, and each stays on for 4.
            Switch(root, -2, 2.2f, 4, Line(root, counter, new Vector3(-2, 2.2f), new Vector3(1, 2.2f), new Vector3(1, 0)));
            Switch(root, -2, -2.2f, 4, Line(root, counter, new Vector3(-2, -2.2f), new Vector3(1, -2.2f), new Vector3(1, 0)));
            var laser = Laser(root, 0, 3.1f, -80);
            laser.AddComponent<RotateBetween>().EndRotation = new Vector3(0, 0, -100);
            laser.GetComponent<RotateBetween>().MoveSpeed = 20;
            // The box starts 0.9 units left of the swinging laser, against the top wall like the
            // other laser levels' boxes.
            Box(root, -0.9f, 2.6f);
        }

        /// <summary>
        /// A clone is trapped in the upper left; the switch in the corridor opens its door, and it walks
        /// out to the right.
        /// </summary>
        private static void CloneReflection(Transform root)
        {
            // The spawner and exit move from y 0 down to y -2, into the lower corridor below the
            // wall added next.
            root.Find("Spawner").localPosition = new Vector3(-4, -2);
            root.Find("Exit").localPosition = new Vector3(4.2f, -2);
            // The wall spans x -5.0 to 2.2 and y 0.3 to 0.7, splitting the room; the clone starts
            // in the upper part.
            Solid("Wall", root, -1.4f, 0.5f, 7.2f, 0.4f);
            var door = Door(root, 2, 1.85f, 4.2f);
            // Door's 1.6 height is replaced: 2.3 tall at y 1.85 spans 0.7 to 3.0, from the wall's
            // top face to the top wall's inner face. Its end y of 4.2 lifts it to span 3.05 to
            // 5.35, clear of the floor area.
            door.transform.localScale = new Vector3(0.4f, 2.3f, 1);
            // The switch sits in the corridor at (0, -2), and its line runs right to x 2 and up to
            // the door's bottom edge at y 0.7.
            Switch(root, 0, -2, 3, Line(root, door, new Vector3(0, -2), new Vector3(2, -2), new Vector3(2, 0.7f)));
            var clone = Make("TrappedClone", root, 0, 1.8f, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(PlayerDeath), typeof(WeirdlySpecificCloneAIForThatOneLevel));
            clone.GetComponent<SpriteRenderer>().sprite = Sprite("Clone");
            // A kinematic body moves only as its scripts move it and is not pushed by collisions.
            clone.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            clone.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            var ai = clone.GetComponent<WeirdlySpecificCloneAIForThatOneLevel>();
            // Both patrol points lie above the dividing wall. CloneExit at (4.3, 1.85) stands
            // right of the door at the door's own height.
            ai.PatrolPoints = new List<Vector3> { new Vector3(-1, 2.7f), new Vector3(1.5f, 1) };
            ai.Exit = Make("CloneExit", root, 4.3f, 1.85f);
        }

        /// <summary>
        /// The box goes on the button; the fake exit button stands where the exit would be, and the real
        /// exit is walled off in the top right.
        /// </summary>
        private static void TheTruth(Transform root)
        {
            root.Find("Spawner").localPosition = new Vector3(-4, -2);
            // The exit leaves its usual (4.2, 0) for the top right corner, y 2.4.
            root.Find("Exit").localPosition = new Vector3(4.2f, 2.4f);
            // These walls box the exit in. The upright one spans x 3.3 to 3.5 and y 1.6 to 3.0,
            // the flat one x 3.4 to 5.0 and y 1.5 to 1.7, so with the room's walls they close x
            // 3.5 to 5.0, y 1.7 to 3.0 around the exit.
            Solid("Wall", root, 3.4f, 2.3f, 0.2f, 1.4f);
            Solid("Wall", root, 4.2f, 1.6f, 1.6f, 0.2f);
            // The box and the button share the row y -2, 2 units apart.
            Box(root, -1, -2);
            var button = Make("Button", root, 1, -2, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(Button));
            button.GetComponent<BoxCollider2D>().isTrigger = true;
            button.GetComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
            button.GetComponent<SpriteRenderer>().sprite = Sprite("Button");
            // The fake exit takes the exit's usual place, sprite and 0.6 scale, but carries a
            // Button instead of an Exit, and its collider keeps its default size.
            var fake = Make("FakeButtonExit", root, 4.2f, 0, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(Button));
            fake.GetComponent<BoxCollider2D>().isTrigger = true;
            fake.GetComponent<SpriteRenderer>().sprite = Sprite("Exit");
            fake.transform.localScale = new Vector3(0.6f, 0.6f, 1);
            var clone = Make("Clone", root, -2.25f, 2, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(PlayerDeath));
            clone.GetComponent<SpriteRenderer>().sprite = Sprite("Clone");
            clone.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            clone.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            var endSong = Make("EndSong", root, typeof(AudioSource), typeof(AudioLowPassFilter)).GetComponent<AudioSource>();
            endSong.clip = Sound("EndSong");
            var transition = Make("Transition", root, typeof(AudioSource)).GetComponent<AudioSource>();
            transition.clip = Sound("Transition");

            // The controller is given the level's pieces, among them the button, the fake exit's
            // Button, the clone's PlayerDeath, both audio sources and a laser hung at x 4.7 in the
            // top wall, above the walled-off exit.
            var controller = Make("FinalLevelController", root, typeof(FinalLevelController)).GetComponent<FinalLevelController>();
            controller.LevelCover = Make("LevelCover", root, typeof(SpriteMask)).GetComponent<SpriteMask>();
            controller.PowerLine = Make("PowerLine", root, typeof(LineRenderer)).GetComponent<LineRenderer>();
            controller.Button = button.GetComponent<Button>();
            controller.BackgroundCover = Make("BackgroundCover", root, typeof(RectTransform), typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>();
            controller.Clone = clone.GetComponent<PlayerDeath>();
            controller.EndSong = endSong;
            // The Redirector stands 1 unit above the clone, at (-2.25, 3).
            controller.Redirector = Make("Redirector", root, -2.25f, 3);
            controller.Transition = transition;
            controller.FakeButtonExit = fake.GetComponent<Button>();
            controller.CoverHack = Make("CoverHack", root, typeof(FinalLevelCoverHack)).GetComponent<FinalLevelCoverHack>();
            controller.LaserEmitter = Laser(root, 4.7f, 3.1f, -90).GetComponent<LaserEmitter>();

            var scientist = Make("Scientist", root, 2, 1.5f, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(PlayerDeath), typeof(FinalLevelScientist));
            scientist.GetComponent<SpriteRenderer>().sprite = Sprite("Scientist");
            scientist.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            var talk = scientist.GetComponent<FinalLevelScientist>();
            // The scientist's script gets its own PlayerDeath, a patrol between two points and the
            // controller built above.
            talk.Death = scientist.GetComponent<PlayerDeath>();
            talk.PatrolPoints = new List<Vector3> { new Vector3(0.5f, 1), new Vector3(2.5f, 2.5f) };
            talk.LevelController = controller;
        }
    }
}
