/*
 * These tests check SimpleXmlAuthorisation against the shipped AuthorisationGroups.xml and
 * AuthorisationDefinitions.xml files. Each test works in its own ShippedConfig, which is disposed
 * at the end. They cover permission lookups, the rules that refuse a group name, and whether
 * creating, updating and removing a group reach the groups file. After each change a test loads a
 * fresh instance from the files, so what it asserts is what was written to disk, not state held by
 * the instance that made the change.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using AuthorisationManagementLibrary;
using Xunit;

namespace Security.Tests
{
    public class AuthorisationTests
    {
        /// <summary>
        /// Builds a new instance from the two files each time it is called, so a second call sees
        /// only what earlier calls wrote to the files.
        /// </summary>
        private static SimpleXmlAuthorisation Load(ShippedConfig config)
        {
            var authorisation = new SimpleXmlAuthorisation();
            authorisation.Initialise(config["AuthorisationGroups.xml"], config["AuthorisationDefinitions.xml"]);
            return authorisation;
        }

        [Fact]
        public void AllowsOnlyAnOperationStoredTrue()
        {
            using (var config = new ShippedConfig())
            {
                var authorisation = Load(config);
                // Only a group whose stored value for Security/AuditTrail is true passes. An
                // unknown group, definition or operation each gives false, with no exception, or
                // the test would fail.
                Assert.True(authorisation.CanUserPerformOperation("Administrators", "Security", "AuditTrail"));
                Assert.False(authorisation.CanUserPerformOperation("Users", "Security", "AuditTrail"));
                Assert.False(authorisation.CanUserPerformOperation("Nobody", "Security", "AuditTrail"));
                Assert.False(authorisation.CanUserPerformOperation("Administrators", "Other", "AuditTrail"));
                Assert.False(authorisation.CanUserPerformOperation("Administrators", "Security", "Other"));
            }
        }

        [Fact]
        public void GroupNameRulesRefuseEmptyDuplicateAndReservedNames()
        {
            using (var config = new ShippedConfig())
            {
                var authorisation = Load(config);
                var group = authorisation.BuildGroupTemplate();
                // One template is reused for all three names: an empty name, the name of an
                // existing group (Users), and None. Each of them must throw
                // InvalidOperationException.
                foreach (var name in new[] { "", "Users", "None" })
                {
                    group.Name = name;
                    Assert.Throws<InvalidOperationException>(() => authorisation.CreateAuthorisationGroup(group));
                }
                // The shipped file holds two groups (Administrators and Users). A count of two
                // shows that no refused create wrote anything.
                Assert.Equal(2, XDocument.Load(config["AuthorisationGroups.xml"]).Root.Elements("Group").Count());
            }
        }

        [Fact]
        public void CreateUpdateAndRemoveReachTheGroupsFile()
        {
            using (var config = new ShippedConfig())
            {
                var authorisation = Load(config);
                var group = authorisation.BuildGroupTemplate();
                // A new template starts with every operation false, so the new group can do only
                // what is switched on below.
                Assert.All(group.Definitions.SelectMany(d => d.Operations), o => Assert.False(o.Value));
                group.Name = "Auditors";
                // Single() shows the template has exactly one definition, and it holds an
                // AuditTrail operation.
                group.Definitions.Single().Operations.Single(o => o.Id == "AuditTrail").Value = true;
                authorisation.CreateAuthorisationGroup(group);

                var reloaded = Load(config);
                // The group's Id, set when the template was built, is the key the stored group is
                // found by after the reload.
                Assert.True(reloaded.CanUserPerformOperation(group.Id, "Security", "AuditTrail"));
                Assert.False(reloaded.CanUserPerformOperation(group.Id, "Security", "LoginLog"));

                // The update goes through the reloaded instance and renames the group. The check
                // after it reloads once more, so the new LoginLog permission is read back from the
                // file.
                var stored = reloaded.GetAuthorisationGroupDetails(group.Id);
                stored.Name = "Readers";
                stored.Definitions.Single().Operations.Single(o => o.Id == "LoginLog").Value = true;
                reloaded.UpdateAuthorisationGroup(stored);
                Assert.True(Load(config).CanUserPerformOperation(group.Id, "Security", "LoginLog"));

                // The removal uses the new name "Readers", so it works only if the rename reached
                // the file. Afterwards only the two shipped groups are left, in their shipped
                // order.
                reloaded.RemoveAuthorisationGroup("Readers");
                Assert.Equal(new[] { "Administrators", "Users" }, Load(config).GetAvailableAuthorisationGroups().Select(t => t.Name));
            }
        }
    }
}
