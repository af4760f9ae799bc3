/*
 * Integration tests that drive the shared test server through one user's DataManager. They check
 * creating, finding, listing and deleting objects, refusal of bad creates, keyword and structured
 * queries (including a saved query file), property and retention updates, version control, and
 * locks and permissions across users. They also cover a few other server calls. Every check reads
 * the server's answer from a lookup or update call rather than trusting local objects, so a change
 * must go through UpdateModelObject before it can be asserted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.melmedex.ingress.client.api;
using com.melmedex.ingress.client.api.search;
using com.melmedex.ingress.commons.serializable;
using com.melmedex.ingress.connector.model;
using com.melmedex.ingress.connector.model.spec;
using Xunit;

namespace EkmClient.Tests
{
    /// <summary>
    /// Being in the "server" collection makes xUnit share one ServerFixture with TransferTests and
    /// keeps the classes in this collection from running in parallel.
    /// </summary>
    [Collection("server")]
    public class RepositoryTests
    {
        /// <summary>
        /// Needed for DataDir and Home, where tests write files that the server then reads.
        /// </summary>
        private readonly ServerFixture fixture;
        private readonly DataManager alice;
        private readonly string folder;

        /// <summary>
        /// xUnit builds a new instance for every fact, so each test opens its own "alice" session
        /// and gets a fresh folder. The folder name ends in a GUID in "N" format (32 hex digits, no
        /// dashes), so tests never see each other's objects.
        /// </summary>
        public RepositoryTests(ServerFixture fixture)
        {
            this.fixture = fixture;
            alice = ServerFixture.Open("alice").GetDataManager();
            folder = alice.CreateFolder("/My Data", "repo-" + Guid.NewGuid().ToString("N")).Path;
        }

        [Fact]
        public void ObjectsAreCreatedFoundListedAndDeleted()
        {
            ModelObject wing = alice.CreateModelObject(folder, "wing", "Simulation");
            alice.CreateFolder(folder, "empty");
            Assert.Equal("Simulation", wing.GetTypeName());
            Assert.True(wing.IsContainer());
            Assert.Equal("alice", wing.GetCreator());
            // Both lookups must resolve to the object just created: FindByPath by its full path,
            // FindById by its ArchiveId.
            Assert.Equal(folder + "/wing", alice.FindByPath(folder + "/wing").Path);
            Assert.Equal("wing", alice.FindById(wing.ArchiveId).Name);
            // The order is asserted as-is: "empty" comes before "wing" in the server's listing.
            Assert.Equal(new[] { "empty", "wing" }, alice.GetListing(folder).Select(o => o.Name));
            // Delete reports a missing object by returning false instead of throwing, and
            // FindByPath then returns null.
            Assert.True(alice.DeleteModelObject(folder + "/empty"));
            Assert.False(alice.DeleteModelObject(folder + "/empty"));
            Assert.Null(alice.FindByPath(folder + "/empty"));
        }

        [Fact]
        public void CreateRefusesUnknownParentTakenOrInvalidNameAndUnknownType()
        {
            alice.CreateFolder(folder, "a");
            // Each refusal throws EkmException. Here the parent is missing; next the name "a" is
            // already taken from the line above; then the name contains '?'.
            Assert.Throws<EkmException>(() => alice.CreateFolder(folder + "/missing", "b"));
            Assert.Throws<EkmException>(() => alice.CreateFolder(folder, "a"));
            Assert.Throws<EkmException>(() => alice.CreateFolder(folder, "a?b"));
            // An unknown type gives a fixed message that names the type.
            Assert.Equal("No such type: Rocket", Assert.Throws<EkmException>(() => alice.CreateModelObject(folder, "r", "Rocket")).Message);
        }

        [Fact]
        public void KeywordQueryAndSavedQueryFindByTheirRules()
        {
            // Setup for the queries: Wing-Left has span 12, and tail has span 4 plus a description
            // containing "left wing". The "notes" folder matches none of the searches.
            ModelObject wing = alice.CreateModelObject(folder, "Wing-Left", "Simulation");
            wing.SetUserProperty("span", new Variant(VariantDataType.LONG, 12L));
            alice.UpdateModelObject(wing);
            ModelObject tail = alice.CreateModelObject(folder, "tail", "Simulation");
            tail.SetUserProperty("span", new Variant(VariantDataType.LONG, 4L));
            tail.SetUserProperty("description", new Variant(VariantDataType.STRING, "left wing helper"));
            alice.UpdateModelObject(tail);
            alice.CreateFolder(folder, "notes");

            // Keyword search matches property text as well as names: "wing" finds Wing-Left by
            // name and tail by its description. Results are sorted ordinally so the assertion
            // doesn't depend on server order. The unscoped mixed-case search shows that matching
            // ignores case.
            Assert.Equal(new[] { "Wing-Left", "tail" }, alice.FindByKeyword("wing", new List<string> { folder }).Select(o => o.Name).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Contains(alice.FindByKeyword("WING-left"), o => o.Path == folder + "/Wing-Left");

            // Under ANY, an object qualifies if its name matches "wing*" or the nested range 4 <=
            // span < 10 holds. Wing-Left passes by name even though 12 is outside the range. Tail
            // passes by span 4 even though its name doesn't match.
            Query query = new Query("Simulation");
            QueryOperation op = new QueryOperation();
            op.SetMatch(QueryMatch.ANY);
            op.SetAllowSubExpressionSearch(true);
            op.AddRow(query.CreateQueryRow("name", Condition.LIKE, "wing*"));
            QueryOperation small = new QueryOperation();
            small.AddRow(query.CreateQueryRow("span", Condition.LESS_THAN, 10L));
            small.AddRow(query.CreateQueryRow("span", Condition.GREATER_OR_EQUAL, 4L));
            op.AddSubExpression(small);
            query.SetOp(op);
            query.SetPath(folder);
            Assert.Equal(new[] { "Wing-Left", "tail" }, alice.FindByQuery(query).Select(o => o.Name).OrderBy(n => n, StringComparer.Ordinal));
            // The same op is rerun under ALL, which needs both the name pattern and the range.
            // Neither object meets both, so the result is empty.
            op.SetMatch(QueryMatch.ALL);
            Assert.Empty(alice.FindByQuery(query));

            // The query is serialized to small.xml under the data directory's queries/shared
            // folder and later run by the name "small". It holds only the span range and the
            // folder path, so tail (span 4) is the single match. Without the true argument the
            // same name is refused with EkmException.
            string saved = Path.Combine(fixture.DataDir, "queries", "shared", "small.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(saved));
            Query shared = new Query();
            shared.SetOp(small);
            shared.SetPath(folder);
            File.WriteAllText(saved, shared.Serialize());
            Assert.Equal("tail", Assert.Single(alice.ExecuteSavedQuery("small", true)).Name);
            Assert.Throws<EkmException>(() => alice.ExecuteSavedQuery("small"));
        }

        [Fact]
        public void UpdatesChildrenAndDescendantsAreReadThroughTheServer()
        {
            ModelObject top = alice.CreateFolder(folder, "top");
            alice.CreateFolder(top.Path, "middle");
            alice.CreateModelObject(top.Path + "/middle", "leaf", "Model");
            // GetDescendent takes a '/'-separated relative path and returns null for a missing
            // leaf instead of throwing.
            Assert.Equal(top.Path + "/middle/leaf", top.GetDescendent("middle/leaf").Path);
            Assert.Null(top.GetDescendent("middle/none"));
            // GetChildNames and GetChild are called on freshly fetched objects, so they show the
            // server's view of the children.
            Assert.Equal(new[] { "middle" }, alice.FindByPath(top.Path).GetChildNames());
            Assert.Equal("Folder", alice.FindByPath(top.Path).GetChild("middle").GetTypeName());

            // A property added under the "__user__" group is read back by name alone. A retention
            // date one day in the past makes the updated object report expired. The object
            // UpdateModelObject returns also records alice as modifier.
            top.AddProperty("__user__", "owner", new Variant(VariantDataType.STRING, "team"));
            top.SetRetentionPolicy(true, false, DateTime.Now.AddDays(-1));
            ModelObject updated = alice.UpdateModelObject(top);
            Assert.Equal("team", updated.GetProperty("owner").GetString());
            Assert.True(updated.IsExpired());
            Assert.Equal("alice", updated.GetModifiedBy());
            // Removing the property and updating again drops it from the server's copy.
            updated.RemoveProperty("owner");
            Assert.Null(alice.UpdateModelObject(updated).GetProperty("owner"));
        }

        [Fact]
        public void VersionControlChecksOutInAndKeepsHistory()
        {
            ModelObject model = alice.CreateModelObject(folder, "versioned", "Model");
            Assert.False(model.IsUnderVersionControl());
            // Checkout is refused until the object is added to version control. Right after
            // adding, the status is CHECKED_IN and check-in is not applicable until a checkout.
            Assert.Throws<EkmException>(() => alice.Checkout(model));
            model = alice.AddToVersionControl(model);
            Assert.True(model.IsUnderVersionControl());
            Assert.Equal(CheckinStatus.CHECKED_IN, model.GetCheckinStatus());
            Assert.False(alice.IsCheckinApplicable(model));
            model = alice.Checkout(model);
            Assert.True(model.IsCheckedOut("alice"));
            Assert.Equal(CheckinStatus.CHECKED_OUT_BY_CURRENT_USER, model.GetCheckinStatus());
            // A separate "bob" session sees alice's checkout as held by another user.
            Assert.Equal(CheckinStatus.CHECKED_OUT_BY_ANOTHER_USER, ServerFixture.Open("bob").GetDataManager().FindByPath(model.Path).GetCheckinStatus());
            Assert.True(alice.IsCheckinApplicable(model));
            model = alice.Checkin(model, "first change");
            Assert.Equal(CheckinStatus.CHECKED_IN, model.GetCheckinStatus());
            // Checkout followed at once by UndoCheckout adds no version, so the history holds
            // exactly "1" and "2", and "2" is the check-in commented "first change". Keys sort as
            // strings, which matches numeric order for single digits.
            model = alice.UndoCheckout(alice.Checkout(model));
            Assert.False(model.IsCheckedOut("alice"));

            Dictionary<string, VersionHistoryItem> history = alice.GetVersionHistory(model);
            Assert.Equal(new[] { "1", "2" }, history.Keys.OrderBy(k => k));
            Assert.Equal("first change", history["2"].Comment);
            Assert.Equal("alice", history["2"].Username);
            model = alice.RemoveFromVersionControl(model);
            Assert.False(model.IsUnderVersionControl());
            // Once removed from version control, the status becomes CHECKIN_DISABLED, not
            // CHECKED_IN.
            Assert.Equal(CheckinStatus.CHECKIN_DISABLED, model.GetCheckinStatus());
        }

        [Fact]
        public void LocksAndPermissionsHoldAgainstOtherUsers()
        {
            ModelObject model = alice.CreateModelObject(folder, "guarded", "Model");
            DataManager bob = ServerFixture.Open("bob").GetDataManager();
            // While alice holds the lock she sees LOCKED_BY_CURRENT_USER and bob sees
            // LOCKED_BY_ANOTHER_USER. Bob's Lock and Unlock return false rather than throwing, and
            // his update throws. After alice unlocks, bob can lock and unlock.
            Assert.True(alice.Lock(model));
            Assert.Equal(CheckinStatus.LOCKED_BY_CURRENT_USER, alice.FindByPath(model.Path).GetCheckinStatus());
            ModelObject seenByBob = bob.FindByPath(model.Path);
            Assert.Equal(CheckinStatus.LOCKED_BY_ANOTHER_USER, seenByBob.GetCheckinStatus());
            Assert.True(seenByBob.IsLocked("alice"));
            Assert.False(bob.Lock(seenByBob));
            Assert.False(bob.Unlock(seenByBob));
            Assert.Throws<EkmException>(() => bob.UpdateModelObject(seenByBob));
            Assert.True(alice.Unlock(model));
            Assert.True(bob.Lock(seenByBob));
            Assert.True(bob.Unlock(seenByBob));

            // Bob can modify by default. Then MODIFY_ACTION is limited to alice's user object,
            // fetched through an admin session. After that bob loses modify but keeps delete, and
            // the combined access+modify check is false because modify is denied.
            Assert.True(bob.HasPermission(seenByBob, new[] { PermissionDataType.modify }));
            ModelObject aliceUser = ServerFixture.Open("admin").GetAdministrationManager().FindUser("alice");
            model = alice.FindByPath(model.Path);
            model.SetPermissions(ModelSpec.MODIFY_ACTION, new[] { aliceUser });
            alice.UpdateModelObject(model);
            seenByBob = bob.FindByPath(model.Path);
            Assert.False(seenByBob.HasPermission(ModelSpec.MODIFY_ACTION));
            Assert.True(seenByBob.HasPermission(ModelSpec.DELETE_ACTION));
            Assert.False(bob.HasPermission(seenByBob, new[] { PermissionDataType.access, PermissionDataType.modify }));
            Assert.True(alice.HasPermission(model, new[] { PermissionDataType.modify }));
            Assert.Throws<EkmException>(() => bob.UpdateModelObject(seenByBob));
        }

        [Fact]
        public void SpecsSubscriptionsAnalysisProjectAndScripts()
        {
            // Closing the connection makes the DataManager taken from it throw. After a new "bob"
            // connection is opened, that same DataManager object answers again without being
            // fetched anew.
            Connection closed = ServerFixture.Open("bob");
            DataManager bob = closed.GetDataManager();
            closed.Close();
            Assert.Throws<EkmException>(() => bob.GetModelSpecs());
            ServerFixture.Open("bob");
            Assert.Contains("Simulation", bob.GetModelSpecs().Keys);

            Dictionary<string, ModelSpec> specs = alice.GetModelSpecs();
            Assert.Equal("Simulation", specs["Simulation"].TypeName);
            Assert.Contains(ModelSpec.MODIFY_ACTION, specs["Folder"].GetPermissionActionNames());

            // UpdateSubscriptions takes an existing folder and throws for a missing path;
            // updateAnalysisProject below follows the same rule.
            alice.UpdateSubscriptions(folder, 1);
            Assert.Throws<EkmException>(() => alice.UpdateSubscriptions(folder + "/missing", 1));
            ModelObject project = alice.CreateModelObject(folder, "project", "Simulation");
            alice.updateAnalysisProject(project.Path);
            // The check only requires that the modification time did not move backwards, so an
            // unchanged time also passes.
            Assert.True(alice.FindByPath(project.Path).GetModificationTime() >= project.GetModificationTime());
            Assert.Throws<EkmException>(() => alice.updateAnalysisProject(folder + "/missing"));

            // The script is written under the fixture's Home directory. For a missing file, the
            // error message carries the full path as given.
            string script = Path.Combine(fixture.Home, "script.py");
            File.WriteAllText(script, "print('hi')");
            alice.ExecuteScript(script);
            Assert.Equal("Script file not found: " + script + ".missing", Assert.Throws<EkmException>(() => alice.ExecuteScript(script + ".missing")).Message);
        }
    }
}
