/*
 * Builds the gameplay level object by object and wires the references between them. The
 * GameManager gets its AudioPlayer and three item prefabs. Food and PropellerHat make those
 * prefabs, and both pass through Item for the parts every item shares. The head and rear are
 * separate objects, and the DogTube joins them through their transforms and mesh-end markers. The
 * equipment HUD and the manager point at each other: the button calls the manager, and the manager
 * holds the HUD base so it can tell it of equips and activations.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static Cynevik.Player.Build;

namespace Cynevik.Player
{
    /// <summary>
    /// The level: the game manager first (the others read its instance when they wake), the
    /// announcer, the length counter, the dog's head, tube and rear, the equipment button, the
    /// item cannon, and the item prefabs with their animator controllers.
    /// </summary>
    static class GameplayScene
    {
        public static void Build()
        {
            var managerObj = Obj("GameManager");
            var audio = managerObj.Add<AudioPlayer>();
            // Over the curve's 0 to 1 range the volume rises from 0 to full by 0.1, holds until
            // 0.66 and falls back to 0 at 1; the pitch follows the same shape between 0.6 and 1.
            audio.chopperFlyVolume = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.1f, 1), new Keyframe(0.66f, 1), new Keyframe(1, 0));
            audio.chopperFlyPitch = new AnimationCurve(new Keyframe(0, 0.6f), new Keyframe(0.1f, 1), new Keyframe(0.66f, 1), new Keyframe(1, 0.6f));
            // The AudioPlayer goes on first so it can be assigned here. GameManager.Start plays
            // the gameplay music through it, and DoPostCollision stops the music through it.
            var manager = managerObj.Add<GameManager>();
            manager.audioPlayer = audio;
            // The rect spans -30 to 30 on both X and Z. With the margin of 10, SpawnFood draws
            // each goal from -20 to 20 on each axis.
            manager.levelBounds = new Rect(-30, -30, 60, 60);
            manager.throwMargin = 10;
            // The order donut, ice cream, hat matters. GameManager.Awake puts these into its
            // prefab array in that order, so items[0], items[1] and items[2] hold the live copies
            // of each.
            manager.donutPrefab = Food("Donut", typeof(EatDonut), "Donut Eaten");
            manager.iceCreamPrefab = Food("IceCream", typeof(EatIceCream), "Ice Cream Eaten");
            manager.propellerHatPrefab = PropellerHat();

            // One sprite object, shared by the Announcer and by MoveHead.
            var sugarRush = Sprite("SugarRush");
            var announcer = Obj("Announcer", tag: "Announcer");
            announcer.Add<Image>();
            var announcerStates = new RuntimeAnimatorController();
            announcerStates.AddState("Idle", 1, behaviours: typeof(AnnouncerBehaviour));
            announcerStates.AddState("Animate", 3, next: "Idle");
            announcerStates.AddTransition("Animate", "Animate", "Idle");
            announcer.Add<Animator>(a => a.runtimeAnimatorController = announcerStates);
            announcer.Add<Announcer>(a => { a.sugarRush = sugarRush; a.animationCount = 1; });

            var counter = Obj("LengthCounter");
            Label(counter, "1.00 meters");
            counter.Add<LengthCounterBase>(c => c.textOscillationVelocity = 20);

            var head = Obj("DogHead", tag: "Player");
            var headStates = new RuntimeAnimatorController();
            headStates.floatDefaults["Direction"] = 0.5f;
            headStates.AddState("Run", 1);
            headStates.AddState("Eat Donut", 1, "Eating", "Run");
            headStates.AddState("Eat Ice Cream", 1, "Eating", "Run");
            headStates.AddState("Collide", 1, behaviours: typeof(DogHeadBehaviour));
            headStates.AddTransition("Eat Donut", "Eat Donut", "Run");
            headStates.AddTransition("Eat Ice Cream", "Eat Ice Cream", "Run");
            headStates.AddTransition("Collide", "Collide");
            head.Add<Animator>(a => a.runtimeAnimatorController = headStates);
            head.Add<RootMotion.FinalIK.LookAtIK>();
            // A trigger sphere on a kinematic Rigidbody. Unity raises trigger events only when one
            // side has a Rigidbody, and the items' trigger spheres have none; being kinematic
            // keeps physics from moving the head.
            head.Add<SphereCollider>(c => { c.isTrigger = true; c.radius = 1; });
            head.Add<Rigidbody>(r => r.isKinematic = true);
            var headModel = Obj("DogHeadModel", head.transform);
            headModel.Add<SkinnedMeshRenderer>(r => r.sharedMesh = Ring("DogHead", -0.5f));
            headModel.Add<SkinnedMesh>();
            var headBase = head.Add<DogHeadBase>();
            headBase.head = head.transform;
            // The bones form a chain: RootBone under the head, HeadBone and NeckBone under
            // RootBone, and JawBone2 and the hat slot under HeadBone. Moving HeadBone therefore
            // carries the jaw and anything placed in the hat slot.
            headBase.rootBone = Obj("RootBone", head.transform).transform;
            headBase.headBone = Obj("HeadBone", headBase.rootBone, 0, 0.5f).transform;
            headBase.neckBone = Obj("NeckBone", headBase.rootBone, 0, 0.4f, -0.3f).transform;
            headBase.jawBone2 = Obj("JawBone2", headBase.headBone, 0, -0.2f, 0.6f).transform;
            headBase.propellerHatSlot = Obj("PropellerHatSlot", headBase.headBone, 0, 0.7f).transform;
            // This target is not parented to the head, so it stays at (0, 0, 5) in world space
            // when the head moves.
            headBase.lookAtTarget = Obj("LookAtTarget", null, 0, 0, 5).transform;
            headBase.lookAtDisabledDistance = 10;
            headBase.lookAtWeight = AnimationCurve.Linear(0, 0, 1, 1);
            head.Add<MoveHead>(m => m.sugarRushSprite = sugarRush);

            // The head sits at the origin and the rear 5.2 behind it. Each mesh end lies 0.5
            // toward the other: the head end is at z -0.5 and the rear end at -4.7, which leaves
            // 4.2 units between them. Each placeholder Ring is made at the same offset as its
            // object's mesh end.
            var rear = Obj("DogRear", null, 0, 0, -5.2f);
            var rearStates = new RuntimeAnimatorController();
            rearStates.AddState("Idle", 1);
            rearStates.AddState("Extend", 0.5f, next: "Idle").AddEvent(0.3f, "PlayExtensionSound");
            rearStates.AddState("Collide", 1);
            rearStates.AddTransition("Extend", "Extend");
            rearStates.AddTransition("Collide", "Collide");
            rear.Add<Animator>(a => a.runtimeAnimatorController = rearStates);
            rear.Add<Grounder>();
            rear.Add<DogRearBase>();
            var rearModel = Obj("DogRearModel", rear.transform);
            rearModel.Add<SkinnedMeshRenderer>(r => r.sharedMesh = Ring("DogRear", 0.5f));
            rearModel.Add<SkinnedMesh>();

            // Ten points on a circle of radius 0.5, 36 degrees apart, starting at (0, 0.5); the
            // second point is about (0.294, 0.405). The array is handed to the tube as its
            // intersection.
            var circle = new Vector2[10];
            for (int i = 0; i < circle.Length; i++)
                circle[i] = new Vector2(0.5f * Mathf.Sin(i * Mathf.PI / 5), 0.5f * (float)Math.Cos(i * Mathf.PI / 5));
            Obj("DogTube", tag: "DogTube").Add<DogTube>(t =>
            {
                t.dogHead = head.transform;
                t.dogHeadMeshEnd = Obj("DogHeadMeshEnd", head.transform, 0, 0, -0.5f).transform;
                t.dogHeadModel = headModel.transform;
                t.dogRear = rear.transform;
                t.dogRearMeshEnd = Obj("DogRearMeshEnd", rear.transform, 0, 0, 0.5f).transform;
                t.dogRearModel = rearModel.transform;
                t.intersection = circle;
                t.flyingPointsShape = AnimationCurve.Linear(0, 0, 1, 1);
                t.flyingPointsCount = 20;
                t.attachHead = true;
                t.attachRear = true;
                t.material = new Material { name = "DogFur" };
                t.collisionDistanceSq = 0.5f;
                t.FOOD_VELOCITY = 4;
                t.rearKickPointEndOffset = 1;
            });

            var hud = Obj("EquipmentHUD");
            var hudBase = hud.Add<ActivateEquipmentButtonBase>();
            // Both the timer and the button carry an AnimatedEnabler, whose Start deactivates the
            // object unless EnableObject ran first. The HUD therefore begins with neither shown.
            hudBase.timer = Obj("EquipmentTimer", hud.transform);
            hudBase.timer.Add<Image>(i => i.sprite = Sprite("Timer"));
            hudBase.timer.Add<AnimatedEnabler>();
            // The button has an empty label and one listener, the manager's ActivateEquippedItem.
            hudBase.button = Button("ActivateEquipment", "", hud.transform, manager.ActivateEquippedItem).gameObject;
            hudBase.button.Add<AnimatedEnabler>();
            hudBase.button.Add<ActivateEquipmentButtonController>(c =>
            {
                c.propellerHatUp = Sprite("PropellerHatUp");
                c.propellerHatUpPressed = Sprite("PropellerHatUpPressed");
                c.propellerHatDown = Sprite("PropellerHatDown");
                c.propellerHatDownPressed = Sprite("PropellerHatDownPressed");
            });
            // This is set only after the button exists, so the manager and the HUD refer to each
            // other. The button calls the manager, and the manager calls hudBase when an item is
            // equipped or activated.
            manager.activateEquipmentButton = hudBase;

            // The cannonball is a prefab with a Rigidbody, for the cannon to fire.
            var ball = Obj("Cannonball").AsPrefab();
            ball.Add<Rigidbody>();
            ball.Add<MeshRenderer>();
            // The cannon is placed at z -28, just inside the level's -30 edge, and aims at a
            // target at (10, 0, 10) with a 45 degree shot.
            var cannon = Obj("ItemCannon", null, 0, 1, -28);
            cannon.Add<MeshRenderer>();
            cannon.Add<ItemCannon>(c =>
            {
                c.myTarget = Obj("CannonTarget", null, 10, 0, 10).transform;
                c.cannonball = ball;
                c.shootAngle = 45;
            });
        }

        /// <summary>
        /// Builds a food prefab whose name and tag are both the tag argument. The eat argument is
        /// the component type added for eating. The eatenState argument names a state of its own
        /// and is also passed when "Being Eaten" is built.
        /// </summary>
        static GameObject Food(string tag, Type eat, string eatenState)
        {
            var food = Obj(tag, tag: tag).AsPrefab();
            var states = new RuntimeAnimatorController();
            states.AddState("Idle", 1);
            states.AddState("Being Eaten", 1, "FoodBeingEaten", eatenState, typeof(FoodBehaviour)).AddEvent(0.5f, "StartDogExtension");
            states.AddState(eatenState, 1, "FoodEaten");
            // Both food and the hat take a transition named "Item Collected": into "Being Eaten"
            // here and into "Collected" for the hat.
            states.AddTransition("Item Collected", "Being Eaten");
            Item(food, states);
            food.Add<FoodBase>();
            // The non-generic AddComponent takes the type chosen by the caller, EatDonut or
            // EatIceCream.
            food.AddComponent(eat);
            return food;
        }

        static GameObject PropellerHat()
        {
            var hat = Obj("PropellerHat", tag: "PropellerHat").AsPrefab();
            var states = new RuntimeAnimatorController();
            states.AddState("Idle", 1);
            states.AddState("Collected", 1, behaviours: typeof(EquipmentBehaviour));
            states.AddTransition("Item Collected", "Collected");
            Item(hat, states);
            // Item has already added a FadeDestroyer for expiry, so the hat carries two: that one
            // on ItemExpired, and this one on ItemUsed after a 0.5 delay.
            hat.Add<FadeDestroyer>(d => { d.trigger = Destroyer.Trigger.ItemUsed; d.delay = 0.5f; d.duration = 1; });
            hat.Add<PropellerHatBase>(p =>
            {
                p.installAnimationDuration = 0.5f;
                p.installAnimationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
                // Same as the field's default: a flight lasts at most 6 seconds before the hat
                // lands itself.
                p.maxUsageTime = 6;
            });
            return hat;
        }

        /// <summary>What every item has: an animator, a trigger collider, a fade when it expires and a model.</summary>
        static void Item(GameObject item, RuntimeAnimatorController states)
        {
            item.Add<Animator>(a => a.runtimeAnimatorController = states);
            item.Add<SphereCollider>(c => { c.isTrigger = true; c.radius = 0.5f; });
            item.Add<FadeDestroyer>(d => { d.trigger = Destroyer.Trigger.ItemExpired; d.duration = 1; });
            // The model child is named after the item, for example "DonutModel", and gets its own
            // material named after the item, such as "Donut".
            var model = Obj(item.name + "Model", item.transform);
            model.Add<MeshRenderer>(r => r.sharedMaterial = new Material { name = item.name });
            model.Add<FixTransparentMaterial>();
        }
    }
}
