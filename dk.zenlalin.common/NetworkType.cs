/*
 * Lists two network modes with fixed underlying values zero and one.
 */
namespace dk.zenlalin.common
{
	public enum NetworkType
	{
		RASP_LOCAL = 0,
		GATEWAY_SERVICE = 1
	}
}
