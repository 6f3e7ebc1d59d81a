/*
 * Lists panel kinds, numbered from City = 0 up to MenuPanel = 5.
 */
namespace NORTERIX
{
	public enum PanelType
	{
		City, Food, TopPanel, AudioMenuPanel , Popup , MenuPanel  
	}
}
