/*
 * Collectible that acts on its first trigger contact. For special-power types it adds one charge
 * to the account; it then announces the pickup with its value, flies its first child to the
 * collider's parent over 0.35 seconds, plays the pickup sound and destroys itself. IsPickupSpecial
 * fixes the value sent for most types, overriding what SetPickup stored, except for the types the
 * switch leaves alone.
 */
using DG.Tweening;
using UnityEngine;
using WelbeVel.Audio;

public class Pickup : MonoBehaviour
{
    public PickupType Type;
    private SpecialType special;
    private bool isSpecial = false;

    public AudioClip PickupSound;

    public float Value;

    private bool pickedUp;

    public void SetPickup(float value)
    {
        Value = value;
        pickedUp = false; 
    }

    private void OnTriggerEnter(Collider other)
    {
        // The flag stops a second collider entering during the fly-in tween from counting the
        // pickup twice; SetPickup clears it.
        if (!pickedUp)
        {
            IsPickupSpecial();
            if (isSpecial)
            {
                Account.Instance.SpecialPowerAmounts[special] += 1;
                Account.Instance.AccountChanged();
            }

            EventManager.Pickup(Type, Value);
            pickedUp = true;

            // The touching collider must have a parent transform, because its position is the
            // destination.
            TweenToPosition(other.transform.parent.position);
        }
    }

    void TweenToPosition(Vector3 pos)
    {
        transform.GetChild(0).DOMove(pos, 0.35f).SetEase(Ease.OutQuad).OnComplete(CompleteTween);
    }

    void CompleteTween()
    {
        if(PickupSound != null)
            WelbeVel.Audio.AudioManager.Instance.PlayOneShot(PickupSound,1f, SoundType.FX, 1f);

        Destroy(this.gameObject);
    }

    void IsPickupSpecial()
    {
        isSpecial = false;
        switch (Type)
        {
            case PickupType.Airstrike:
                special = SpecialType.Airstrike;
                isSpecial = true;
                Value = 1f;
                break;
            case PickupType.Repair:
                special = SpecialType.Repair;
                isSpecial = true;
                Value = 1f;
                break;
            case PickupType.Torpedo:
                special = SpecialType.Torpedo;
                isSpecial = true;
                Value = 1f;
                break;
            case PickupType.Flamethrower:
                special = SpecialType.Flamethrower;
                isSpecial = true;
                Value = 1f;
                break;
            // Cash and Gold are not specials: they only set the amount sent with the pickup event.
            case PickupType.Cash:
                Value = 200;
                break;
            case PickupType.Gold:
                Value = 5f;
                break;
            case PickupType.DamageIncrease:
            case PickupType.Speed:
            case PickupType.Missile:
                break;
        }
    }

    void OnSpecialAmountReceived(SpecialType type,int amount)
    {
        type = special;
        amount = 1;
    }
}
