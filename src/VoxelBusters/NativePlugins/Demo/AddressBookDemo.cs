/*
 * Holds state for an address-book demo: loaded contacts, their pictures and a scroll view, with
 * 150-unit rows and at most 50 contacts rendered.
 */
using UnityEngine;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
	public class AddressBookDemo : NPDisabledFeatureDemo
	{
		#region Properties
		private float							m_eachColumnWidth;
		private AddressBookContact[]			m_contactsInfo			= null;
		private Texture[]						m_contactPictures		= null;		
		private GUIScrollView 					m_contactsScrollView;		

		private	float							m_eachRowHeight 			= 150f;
		private	int								m_maxContactsToRender		= 50;
		#endregion
	}
}
