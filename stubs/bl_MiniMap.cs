// Stand-in for bl_MiniMap, a third-party minimap renderer: it keeps the target that the map follows
// and draws nothing.
using UnityEngine;
public class bl_MiniMap : MonoBehaviour
{
	public static bl_MiniMap instence;
	public GameObject m_Target;
	void Awake()
	{
		instence = this;
	}
}
