/*
 * Declares what a connection offers: closing, saving under a given name or without one (optionally
 * with credentials), deleting, and reaching its administration, data and RSM job managers. It also
 * answers queries on location, user, workspaces and login or session state.
 */
using System;
using System.Collections.Generic;
using com.melmedex.ingress.client.api.impl;

namespace com.melmedex.ingress.client.api
{
	/// <summary>
	/// An open session with an EKM server, as ConnectionFactory hands it out.
	/// </summary>
	public interface Connection
	{
		string Close(bool save = false, bool force = false);
		void Close(string name, bool force = false);
		void Delete();
		AdministrationManager GetAdministrationManager();
		DataManager GetDataManager();
		Uri GetLocation();
		RsmJobManager GetRsmJobManager();
		string GetName();
		string GetUsername();
		string GetWorkspace();
		List<string> GetWorkspaces();
		bool HasSavedCredentials();
		bool IsAdminUser();
		bool IsLoggedIn();
		bool IsOpen();
		bool IsSaved();
		bool IsSessionValid();
		string Save(bool saveCredentials = false);
		void Save(string name, bool saveCredentials = false);
		void SetWorkspace(string workspace);
	}
}
