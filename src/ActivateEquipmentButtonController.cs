/*
 * Switches the equipment button between an "up" and a "down" propeller-hat sprite pair and shows
 * or hides it through its AnimatedEnabler. Every notification ignores items not tagged
 * PropellerHat. Equipping shows the button with the up pair, activation switches to the down pair,
 * and destruction hides it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cynevik
{
    [RequireComponent(typeof(AnimatedEnabler))]
    public class ActivateEquipmentButtonController : MonoBehaviour
    {
        public Sprite propellerHatUp;
        public Sprite propellerHatUpPressed;
        public Sprite propellerHatDown;
        public Sprite propellerHatDownPressed;

        AnimatedEnabler enabler;
        Image image;
        Button button;

        void Awake()
        {
            enabler = GetComponent<AnimatedEnabler>();
            image = GetComponent<Image>();
            // The Button may be absent; ChangeImages checks for null and then swaps only the Image
            // sprite.
            button = GetComponent<Button>();
        }

        public void NotifyItemEquipped(ItemBase item)
        {
            if (!item.CompareTag("PropellerHat"))
                return;

            enabler.EnableObject();
            ChangeImages(propellerHatUp, propellerHatUpPressed);
        }

        public void NotifyItemActivated(ItemBase item)
        {
            if (!item.CompareTag("PropellerHat"))
                return;

            ChangeImages(propellerHatDown, propellerHatDownPressed);
        }

        public void NotifyItemDestroyed(ItemBase item)
        {
            if (!item.CompareTag("PropellerHat"))
                return;

            enabler.DisableObject();
        }

        void ChangeImages(Sprite up, Sprite pressed)
        {
            image.sprite = up;
            if (button != null)
            {
                // SpriteState is a struct, so it is copied, changed and assigned back; changing a
                // field through the property directly would not compile.
                SpriteState state = button.spriteState;
                state.pressedSprite = pressed;
                button.spriteState = state;
            }
        }
    }
}
