/*
 * COM-visible contract that KEcRubro implements, with the operations it forwards to the
 * IKEcRubroWCF service and arguments typed as object so COM clients can pass Variants.
 */
using System;

using System.Runtime.InteropServices;

using System.ServiceModel;

using KactusDiscovery;
using KEcRubroBD.ServiceReference;


namespace KEcRubroBD
{
	/// <summary>
	/// COM clients bind to this interface by its fixed Guid, so changing it breaks existing
	/// registrations.
	/// </summary>
	[ComVisible(true),
    Guid("C1674FDC-DB61-44AF-826F-8F66C272CB1C")] 
	public interface IKEcRubro 
	{
        #region IAppServer Members
            /// <summary>
            /// In KEcRubro this builds the service channel, so it must run before any other member.
            /// </summary>
            void Set_Appserver(string host, string port);
		#endregion

        #region MetodosCompartidos
            int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
            int Generic(object pDataIN, out object pDataOUT);
        #endregion

        #region GestionPrograma
            DateTime BuscarFechaServidor();
            void ActualizarSalidas(string pStCodProg);
            void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        #endregion

            int GenerarRMT(object pDataIN);
            void AsignaEmpresa(object pDataIN);
            int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
	}
}
