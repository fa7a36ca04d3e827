/// <summary>
/// Whether spawning happens singly or as a wave; Single is the default value.
/// </summary>
public enum SpawnType
{
	Single,
	Wave
}
