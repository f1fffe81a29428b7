/*
 * Gameplay tests that start the level from the main menu and drive it only through typed commands
 * (axis settings, frame steps, clicks, key presses and show), then check the printed output, the
 * Game log and the level's objects. Each test builds a new Game, which resets the engine and
 * starts the program again. It then either waits with WaitForItem for a thrown item of one kind
 * and steers to it with Fetch, or keeps circling for a set number of frames to reach a later
 * state. Frame counts are the tests' clock, so the expected states depend on them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Cynevik.Tests
{
    public class GameplayTests
    {
        static Game Start()
        {
            var game = new Game();
            // One frame runs after the click before any test looks up level objects; Game.Find
            // matches only active objects and fails through First when none of them has the
            // component.
            game.Run("click StartGame", "frames 1");
            return game;
        }

        [Fact]
        public void SteeringTurnsTheHeadTheBodyFollowsAndTheHeadLooksAtItems()
        {
            var game = Start();
            var head = Game.Find<MoveHead>("DogHead").transform;
            var rear = Game.Find<DogRearBase>("DogRear").transform;
            game.Run("axis Horizontal 1", "frames 60");
            // After 60 frames of steering right, the head has moved past x 1 and faces mostly
            // along +x, while its distance to the rear stays between 3 and 5.5, so the rear has
            // followed.
            Assert.True(head.position.x > 1 && head.forward.x > 0.5f);
            Assert.InRange((head.position - rear.position).magnitude, 3, 5.5f);
            // The head model's first vertex equals the tube's first vertex, so the tube starts
            // exactly at the head.
            var headVertex = Game.Find<SkinnedMesh>("DogHeadModel").vertices[0];
            Assert.Equal(headVertex, Game.Find<TubeRenderer>("DogTube").vertices[0]);

            var item = game.WaitForItem(2);
            var animator = head.GetComponent<Animator>();
            // The head does not duck before the dog goes for the item, to two decimal places.
            Assert.Equal(0, animator.GetFloat(Animator.StringToHash("Duck")), 2);
            float duck = 0;
            // Fetch with maxFrames 1 steers for a single frame, so the loop can sample Duck after
            // every frame until pickup removes the collider; the peak is kept because the value at
            // the end could already be low again.
            while (item.GetComponent<Collider>() != null)
            {
                game.Fetch(item, 1);
                duck = Mathf.Max(duck, animator.GetFloat(Animator.StringToHash("Duck")));
            }
            Assert.True(duck > 0.5f);
        }

        [Fact]
        public void AThrownItemLandsInTheLevelAndFadesOutAtTheEndOfItsLifetime()
        {
            var game = Start();
            var item = game.WaitForItem(2);
            // WaitForItem has already circled 95 frames after the throw, so the hat lies on the
            // ground at y 0, inside the square from -20 to 20.
            Assert.Equal(0, item.position.y, 3);
            Assert.InRange(item.position.x, -20, 20);
            Assert.InRange(item.position.z, -20, 20);
            var model = item.GetComponentInChildren<Renderer>();
            // 60 * 11 + 30 = 690 frames puts the item partway through its fade, with alpha
            // strictly between 0.01 and 0.99; 30 frames later it must be destroyed and gone from
            // the item list.
            game.Circle(60 * 11 + 30);
            Assert.InRange(model.material.color.a, 0.01f, 0.99f);
            game.Circle(30);
            Assert.True(item == null);
            Assert.DoesNotContain(item, GameManager.instance.items[2]);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void EatingADonutSwallowsItAndGrowsTheDogByFiftyPoints()
        {
            var game = Start();
            var donut = game.WaitForItem(0);
            game.Fetch(donut);
            // 70 frames give time for the chew, and the 110 after it for the extend, before the
            // length and the ring count are read.
            game.Circle(70);
            Assert.Contains("play ChewDonut", game.log);
            Assert.True(donut == null);
            game.Circle(110);
            var output = game.Run("show");
            Assert.Contains("play DogExtend", game.log);
            Assert.Contains("LengthCounter: text \"1.83 meters\"", output);
            Assert.Contains("tube of 9 rings", output);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void AnIceCreamStartsASugarRush()
        {
            var game = Start();
            var iceCream = game.WaitForItem(1);
            // The donut count is taken before the pickup, so the rise of at least 9 that is
            // checked later comes from the sugar rush.
            int donuts = GameManager.instance.items[0].Count;
            game.Fetch(iceCream);
            game.Circle(120);
            Assert.Contains("Announcer: image SugarRush", game.Run("show"));
            Assert.Contains("play LickIceCream", game.log);
            Assert.Contains("play SugarRushMusic", game.log);
            game.Circle(90);
            Assert.True(GameManager.instance.items[0].Count >= donuts + 9);
            Assert.Equal(1, Game.Find<MoveHead>("DogHead").run);

            // 600 more frames outlast the rush: music channel 0 is back at 0.5, channel 1 is
            // silent and the head's run value is 0.
            game.Circle(60 * 10);
            var music = Services.audio.musicChannels;
            Assert.Equal(0.5f, music[0].volume, 2);
            Assert.Equal(0, music[1].volume, 2);
            Assert.Equal(0, Game.Find<MoveHead>("DogHead").run, 2);
        }

        [Fact]
        public void RunningIntoTheFenceEndsTheRun()
        {
            var game = Start();
            // With no axis set the dog runs straight, and within 260 frames it hits the fence; the
            // head stops between z 28 and 29.2.
            var output = game.Run("frames 260");
            Assert.Contains("play DogCollision", output);
            var head = Game.Find<MoveHead>("DogHead").transform.position;
            Assert.InRange(head.z, 28, 29.2f);
            Assert.Contains("scene MainMenu", game.Run("frames 10", "show", "frames 60"));
        }

        [Fact]
        public void RunningIntoItsOwnBodyEndsTheRun()
        {
            var game = Start();
            // The long extend lets the circling dog reach its own body; after 120 frames there is
            // no collision yet, and Run with no commands returns only what was printed since the
            // last Run.
            Game.Find<DogTube>("DogTube").StartExtendAnimation(300);
            game.Circle(120);
            Assert.DoesNotContain("play DogCollision", game.Run());
            Assert.Contains("play DogCollision", game.Run("frames 300"));
        }

        [Fact]
        public void TheCannonFiresABallOnAnArcAtItsTarget()
        {
            var game = Start();
            game.Run("key b", "frames 1");
            var ball = Game.Find<Rigidbody>("Cannonball(Clone)").transform;
            var target = Game.Find<Transform>("CannonTarget").position;
            float nearest = float.MaxValue, highest = 0;
            // The loop stops early once the ball is destroyed; the closest approach to the target
            // and the peak height together show a ball that lands on target after a high arc.
            for (int i = 0; i < 300 && ball != null; i++)
            {
                game.Circle(1);
                nearest = Mathf.Min(nearest, (ball.position - target).magnitude);
                highest = Mathf.Max(highest, ball.position.y);
            }
            Assert.True(nearest < 0.5f);
            Assert.True(highest > 5);
            game.Circle(310);
            Assert.True(ball == null);
        }
    }
}
