/*
 * Exercises the administration manager against the server that the shared "server" fixture
 * provides. One test takes users and groups through creation, lookup, nesting, membership checks,
 * removal and deletion. The other sends folders to the recycle bin, restores or clears them, then
 * reads the server clock and the unit system of each connection. The manager comes from a
 * connection opened as admin, and a connection opened as alice shows what a non-admin user may and
 * may not do.
 */
using System;
using System.Collections.Generic;
using com.melmedex.ingress.client.api;
using com.melmedex.ingress.connector.model;
using Xunit;

namespace EkmClient.Tests
{
    /// <summary>
    /// Membership in the "server" collection makes xUnit inject the shared ServerFixture and keeps
    /// these tests from running in parallel with other classes in that collection.
    /// </summary>
    [Collection("server")]
    public class AdministrationTests
    {
        private readonly AdministrationManager admin;
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, and the first eight become the tail
        /// of every user, group and folder name this instance creates. xUnit builds a new instance
        /// for each test, so each test gets its own suffix and repeated runs do not collide.
        /// </summary>
        private readonly string suffix = Guid.NewGuid().ToString("N").Substring(0, 8);

        public AdministrationTests(ServerFixture fixture)
        {
            // The administration manager comes from a fresh admin connection, not from the fixture
            // instance.
            admin = ServerFixture.Open("admin").GetAdministrationManager();
        }

        [Fact]
        public void UsersAndGroupsAreCreatedFoundJoinedAndDeleted()
        {
            string user = "carol" + suffix, group = "team" + suffix, outer = "all" + suffix;
            Assert.Equal(user, admin.CreateUser(user).Name);
            Assert.Equal("Group", admin.CreateGroup(group).GetTypeName());
            admin.CreateGroup(outer);
            // The name is already taken by a group, so creating a user with it is expected to
            // fail.
            Assert.Throws<EkmException>(() => admin.CreateUser(group));
            Assert.NotNull(admin.FindUser(user));
            Assert.Null(admin.FindGroup("none" + suffix));

            admin.AddUsersToGroup(new List<string> { user, "alice" }, group);
            admin.AddSubgroups(new List<string> { group }, outer);
            // Membership is transitive: the user is in group, and group is a subgroup of outer, so
            // the user belongs to outer.
            Assert.True(admin.BelongsTo(user, outer));
            Assert.True(admin.BelongsTo(group, outer));
            Assert.False(admin.BelongsTo("bob", outer));
            // Making outer a subgroup of group would close a cycle, since group is already inside
            // outer, and this must be rejected.
            Assert.Throws<EkmException>(() => admin.AddSubgroups(new List<string> { outer }, group));
            Assert.Throws<EkmException>(() => admin.AddUsersToGroup(new List<string> { "nobody" }, group));
            Assert.Throws<EkmException>(() => admin.BelongsTo(user, "none" + suffix));

            // After the user is removed, alice still reaches outer through group. Removing group
            // from outer then cuts her off.
            admin.RemoveUsersFromGroup(new List<string> { user }, group);
            Assert.False(admin.BelongsTo(user, outer));
            Assert.True(admin.BelongsTo("alice", outer));
            admin.RemoveSubgroups(new List<string> { group }, outer);
            Assert.False(admin.BelongsTo("alice", outer));
            // The first delete reports true, and the second reports false because the member is
            // already gone.
            Assert.True(admin.DeleteMember(user));
            Assert.False(admin.DeleteMember(user));
            Assert.Null(admin.FindUser(user));
            // A non-admin connection must not be able to create groups.
            Assert.Throws<EkmException>(() => ServerFixture.Open("alice").GetAdministrationManager().CreateGroup("x" + suffix));
        }

        [Fact]
        public void RecycleBinRestoresAndClearsServerTimeAndUnitSystem()
        {
            DataManager data = ServerFixture.Open("admin").GetDataManager();
            ModelObject kept = data.CreateFolder("/Data/Shared Data", "bin-" + suffix);
            data.CreateFolder(kept.Path, "inner");
            ModelObject gone = data.CreateFolder("/Data/Shared Data", "gone-" + suffix);
            // Deleting the parent folder takes its "inner" child with it. Restoring by the
            // parent's archive id is expected to bring the whole subtree back.
            data.DeleteModelObject(kept.Path);
            data.DeleteModelObject(gone.Path);
            Assert.Null(data.FindByPath(kept.Path + "/inner"));
            admin.RestoreRecycleBin(new List<string> { kept.ArchiveId });
            Assert.NotNull(data.FindByPath(kept.Path + "/inner"));
            // An item that has already been restored is no longer in the bin, so a second restore
            // throws.
            Assert.Throws<EkmException>(() => admin.RestoreRecycleBin(new List<string> { kept.ArchiveId }));
            admin.ClearRecycleBin();
            // After the bin is cleared, the other deleted folder cannot be restored and stays
            // absent.
            Assert.Throws<EkmException>(() => admin.RestoreRecycleBin(new List<string> { gone.ArchiveId }));
            Assert.Null(data.FindByPath(gone.Path));

            // The server clock must be within one minute of the local clock.
            Assert.True(Math.Abs((admin.GetServerTime() - DateTime.Now).TotalMinutes) < 1);
            Assert.Equal("SI", admin.GetCurrentUnitSystem());
            Connection alice = ServerFixture.Open("alice");
            AdministrationManager aliceAdmin = alice.GetAdministrationManager();
            // Alice's connection is saved under a suffixed name before its unit system is read. It
            // is deleted at the end so no saved entry remains.
            alice.Save("alice-" + suffix);
            Assert.Equal("US Customary", aliceAdmin.GetCurrentUnitSystem());
            alice.Delete();
        }
    }
}
