/*
 * Maps factors onto fixed ranges by linear interpolation, MIN + (MAX - MIN) * factor, so 0 gives
 * the minimum and 1 the maximum. Factors outside 0..1 are not clamped and extrapolate.
 * PassVehicleSpeed writes handling values into the VehicleController on the same object from one
 * factor. The getters return armor and damage, and GetPrimaryDamage(factor) also caches its result
 * for the overload that takes no arguments.
 */
using UnityEngine;

public class SetVehicleStats : MonoBehaviour {

    const float MIN_SPEED = 5;
    const float MAX_SPEED = 15;

    const float TIRE_GRIP_MIN = 1.5f; 
    const float TYRE_GRIP_MAX = 3;

    const float BRAKE_FORCE_MIN = 20000;
    const float BRAKE_FORCE_MAX = 60000;

    const float STEERING_LIMIT_MIN = 2;
    const float STEERING_LIMIT_MAX = 1.1f;

    const float ANTI_ROLL_MIN = 0.2f;
    const float ANTI_ROLL_MAX = 0.5f;

    const float MIN_ARMOR = 35f;
    const float MAX_ARMOR = 95f;

    const float MIN_PRIMARY_DAMAGE = 35f;
    const float MAX_PRIMARY_DAMAGE = 150f;

    const float MIN_AUTOMATIC_DAMAGE = 12f;
    const float MAX_AUTOMATIC_DAMAGE = 55f;

    public void PassVehicleSpeed(float vehicleSpeed)
    {
        // Requires an BRIDAVEX.VehicleController on the same object.
        BRIDAVEX.VehicleController controller = GetComponent<BRIDAVEX.VehicleController>();

        // For example, vehicleSpeed 0.5 gives 5 + 10 * 0.5 = 10 for both forward and reverse.
        controller.maxSpeedForward = MIN_SPEED + (MAX_SPEED - MIN_SPEED) * vehicleSpeed;
        controller.maxSpeedReverse = MIN_SPEED + (MAX_SPEED - MIN_SPEED) * vehicleSpeed;


        // Friction is 1.5 scaled by (1 + vehicleSpeed), so 0.5 gives 2.25.
        controller.tireFriction = TIRE_GRIP_MIN + (TIRE_GRIP_MIN * vehicleSpeed);
        controller.maxBrakeForce = BRAKE_FORCE_MIN + (BRAKE_FORCE_MAX - BRAKE_FORCE_MIN) * vehicleSpeed;

        // This range runs downward: 0 gives 2, 0.5 gives 1.55 and 1 gives 1.1.
        controller.steeringLimitRatio = STEERING_LIMIT_MIN + (STEERING_LIMIT_MAX - STEERING_LIMIT_MIN) * vehicleSpeed;
        controller.antiRoll = ANTI_ROLL_MIN + (ANTI_ROLL_MAX - ANTI_ROLL_MIN) * vehicleSpeed;
    }

    public float GetArmor(float factor)
    {
        return MIN_ARMOR + (MAX_ARMOR - MIN_ARMOR) * factor;
    }

    private float primaryDamage;

    public float GetPrimaryDamage(float factor)
    {
        primaryDamage = MIN_PRIMARY_DAMAGE + (MAX_PRIMARY_DAMAGE - MIN_PRIMARY_DAMAGE) * factor;
        return primaryDamage;
    }

    /// <summary>
    /// The primary damage that the stats were last set up with.
    /// </summary>
    public float GetPrimaryDamage()
    {
        return primaryDamage;
    }

    public float GetAutomaticDamage(float factor)
    {
        return MIN_AUTOMATIC_DAMAGE + (MAX_AUTOMATIC_DAMAGE - MIN_AUTOMATIC_DAMAGE) * factor;
    }
}
