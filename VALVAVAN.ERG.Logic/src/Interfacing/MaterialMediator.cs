using VALVAVAN.ERG.Logic.DataAccess.Data;

namespace VALVAVAN.ERG.Logic.Interfacing
{
	/// <summary>
	/// Abstraction interface for a collaborator of ErgJComponents. It facilitates
	/// the conversation amongst otherwise isolated, separated components.
	/// 
	/// Function: Describes a collaborator for mediating conversations among panels, which
	/// rely on this mediator for retrieving and transmitting information.
	/// </summary>
	public interface MaterialMediator
	{
		/// <summary>
		/// Responsible for setting and displaying this ErgMaterial.
		/// </summary>
		/// <param name="material"></param>
		void ShowMaterial(ErgMaterial material);

		/// <summary>
		/// Records a material in the history shown through ErgMediator.MaterialHistory.
		/// </summary>
		void AddMaterialHistory(ErgMaterial material);
	}
}
