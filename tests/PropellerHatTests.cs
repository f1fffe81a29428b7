/*
 * Tests of the propeller hat, which StartWithHat gets by starting the level, waiting for a thrown
 * hat and steering the dog onto it. Once picked up, the hat is the equipped item. Clicking
 * ActivateEquipment after a short install period makes the dog fly. A second click or the
 * equipment timer running out ends the flight, after which the hat lands, is destroyed and the
 * equipment buttons disappear.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Cynevik.Tests
{
    public class PropellerHatTests
    {
        static Game StartWithHat(out Transform hat)
        {
            var game = new Game();
            game.Run("click StartGame", "frames 1");
            hat = game.WaitForItem(2);
            game.Fetch(hat);
            return game;
        }

        [Fact]
        public void AnEquippedHatFliesUntilClickedAgainThenLandsAndIsUsedUp()
        {
            var game = StartWithHat(out var hat);
            var moveHead = Game.Find<MoveHead>("DogHead");
            Assert.Same(hat.GetComponent<PropellerHatBase>(), GameManager.instance.equippedItem);
            // A second hat spawned while one is equipped cannot be picked up.
            GameManager.instance.SpawnFood(GameManager.instance.propellerHatPrefab, 10);
            Assert.False(GameManager.instance.items[2].Last().GetComponent<PropellerHatBase>().CanPickUp());
            var shown = game.Run("show");
            Assert.Contains("image PropellerHatUp fill 1.00; button", shown);
            Assert.Contains("EquipmentTimer: image Timer fill 0.00", shown);

            // The click comes 30 frames after pickup; at that point the install period is over, so
            // it starts the flight.
            game.Run("frames 30", "click ActivateEquipment");
            game.Circle(180);
            Assert.Same(Game.Find<DogHeadBase>("DogHead").propellerHatSlot, hat.parent);
            Assert.True(moveHead.fly);
            Assert.Contains("play ChopperFly", game.log);
            // While flying, the button shows the down sprites and the timer is half full 180
            // frames into the flight.
            Assert.Equal("PropellerHatDownPressed", Game.Find<Button>("ActivateEquipment").spriteState.pressedSprite.name);
            shown = game.Run("show");
            Assert.Contains("image PropellerHatDown fill 1.00; button", shown);
            Assert.Contains("EquipmentTimer: image Timer fill 0.50", shown);

            // The second click ends the flight on the next frame and removes both the button and
            // the timer; after 100 more frames the hat is destroyed and no longer equipped.
            shown = game.Run("click ActivateEquipment", "frames 1", "show");
            Assert.False(moveHead.fly);
            Assert.DoesNotContain("ActivateEquipment:", shown);
            Assert.DoesNotContain("EquipmentTimer:", shown);
            game.Circle(100);
            Assert.True(hat == null);
            Assert.True(GameManager.instance.equippedItem == null);
            Assert.DoesNotContain(hat, GameManager.instance.items[2]);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void AClickDuringTheInstallDoesNothingAndTheHatLandsWhenTheTimeRunsOut()
        {
            var game = StartWithHat(out var hat);
            var moveHead = Game.Find<MoveHead>("DogHead");
            // A click on the first frame after pickup falls inside the install period, so the hat
            // is not activated.
            game.Run("click ActivateEquipment", "frames 1");
            Assert.False(moveHead.fly);
            Assert.Equal(0, hat.GetComponent<PropellerHatBase>().activations);

            game.Circle(30);
            game.Run("click ActivateEquipment");
            Assert.True(moveHead.fly);
            // 6 * 60 + 2 = 362 frames, just over twice the 180 after which the other test expects
            // a half-full timer, ends the flight without a second click.
            game.Circle(6 * 60 + 2);
            Assert.False(moveHead.fly);
            Assert.DoesNotContain("ActivateEquipment:", game.Run("show"));
        }
    }
}
