/*
 * Declares the administration a connection offers. It covers creating, finding and deleting users
 * and groups, adding and removing users and subgroups, checking membership, emptying the recycle
 * bin or restoring items from it by id, running a script, and reading the server time and unit
 * system.
 */
using System;
using System.Collections.Generic;
using com.melmedex.ingress.connector.model;

namespace com.melmedex.ingress.client.api
{
	/// <summary>
	/// Administers the users and groups of a connection's server, its recycle bin and scripts.
	/// </summary>
	public interface AdministrationManager
	{
		void AddSubgroups(List<string> subgroups, string group);
		void AddUsersToGroup(List<string> users, string group);
		bool BelongsTo(string member, string group);
		void ClearRecycleBin();
		ModelObject CreateGroup(string groupName);
		ModelObject CreateUser(string username);
		bool DeleteMember(string memberName);
		void ExecuteScript(string script);
		ModelObject FindGroup(string groupName);
		ModelObject FindUser(string username);
		DateTime GetServerTime();
		string GetCurrentUnitSystem();
		void RemoveSubgroups(List<string> subgroups, string group);
		void RemoveUsersFromGroup(List<string> users, string group);
		void RestoreRecycleBin(List<string> idsToRestore);
	}
}
