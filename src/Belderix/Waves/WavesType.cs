/*
 * Wave kinds; Enemy is the only member, value zero.
 */
#pragma warning disable 0109
#pragma warning disable 0219
#pragma warning disable 0162
#pragma warning disable 0105

namespace Belderix.Waves
{
	public enum WavesType { Enemy }
}
