/*
 * Enemy tank for endless mode whose setup waits for SetEnemy instead of Start.
 */
using UnityEngine;
using I2.Loc;

public class EndlessAI : EnemyTankAI 
{
    float diffModifier=1;

	/// <summary>
	/// Left empty so base setup runs only after SetEnemy has stored the type and modifier.
	/// </summary>
	protected override void Start()
	{

	}

    public void SetEnemy(TankType type, float statsModifier, bool hasAimbot)
    {
        TankType = type;
        diffModifier = statsModifier;
        base.Start();

        if (hasAimbot)
        {
            EnemyFireable[] fires = GetComponents<EnemyFireable>();
            foreach (var fire in fires)
            {
                // With aimbot on, every fire component gets the Veteran difficulty.
                fire.SetDifficulty(DifficultyType.Veteran);
            }
            
        }
    }

	protected override float GetDifficultyModifier()
	{
		return diffModifier;
	}
}
