/*
 * Checks client-side model rules that need no server. It covers item-name character sets, the
 * defaults and permissions of a new ModelSpec, and spec and query serialization through
 * XmlSerializer. It also covers enumerated and numeric defaults, child specs, extensions, custom
 * actions, ModelObject property round trips, the local lock, permission and retention checks, and
 * ConnectionDetails credential matching and equality. The class has no collection attribute and
 * takes no fixture, so it needs no running server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using com.melmedex.ingress.client.api;
using com.melmedex.ingress.client.api.search;
using com.melmedex.ingress.commons.serializable;
using com.melmedex.ingress.connector.model;
using com.melmedex.ingress.connector.model.spec;
using com.melmedex.ingress.connector.utils;
using Xunit;

namespace EkmClient.Tests
{
    public class LocalRulesTests
    {
        /// <summary>
        /// This subclass exists to reach AddChildSpec from the tests. It builds an "Assembly" spec
        /// of the SPEC_TYPE_TYPE kind.
        /// </summary>
        private class ChildModelSpec : ModelSpec
        {
            public ChildModelSpec() : base("Assembly", "cls", null, ModelSpec.SPEC_TYPE_TYPE)
            {
            }

            public void Add(ChildSpec child)
            {
                AddChildSpec(child);
            }
        }

        [Fact]
        public void ItemNamesFollowTheNodeAndPropertyCharacterSets()
        {
            // The second argument picks the character set. "<" passes with true and fails with
            // false, while a leading space, ".." and "/" are rejected.
            Assert.True(ModelSpec.IsValidItemName("a<b", true));
            Assert.False(ModelSpec.IsValidItemName("a<b", false));
            Assert.False(ModelSpec.IsValidItemName(" a", true));
            Assert.False(ModelSpec.IsValidItemName("..", false));
            Assert.False(ModelSpec.IsValidItemName("a/b", true));
        }

        [Fact]
        public void NewSpecHasDefaultPropertiesPermissionsAndKeepsEnumeratedDefault()
        {
            ModelSpec spec = new ModelSpec("Simulation");
            // A fresh spec's defaults hold its type name, the disabled check-in option and an
            // empty list of status flags.
            Dictionary<string, Variant> defaults = spec.GetDefaultProperties();
            Assert.Equal("Simulation", defaults[ModelSpec.TYPE_PROPERTY].GetString());
            Assert.Equal(ModelSpec.CHECKIN_DISABLED_OPTION, defaults[ModelSpec.CHECKIN_POLICY_PROPERTY].GetString());
            Assert.Empty(defaults[ModelSpec.STATUS_FLAGS_PROPERTY].GetStringList());
            // MODIFY_ACTION maps to the property name "__modify_permission__", the same name
            // SetPermissions writes later in this class.
            Assert.Equal("__modify_permission__", ModelSpec.GetPermissionProperty(ModelSpec.MODIFY_ACTION));
            Assert.True(ModelSpec.IsPermissionPropetyName("__modify_permission__"));
            Assert.False(ModelSpec.IsPermissionPropetyName(ModelSpec.CHANGE_LOG_PROPERTY));
            Assert.True(spec.IsQuery(ModelSpec.ACCESS_ACTION));
            Assert.Contains(ModelSpec.FULL_CONTROL_ACTION, spec.GetPermissionActionNames());
            // A known attribute with no value yields an empty string, and an unknown attribute
            // yields null.
            Assert.Equal("", spec.GetTypeAttributeValue(ModelSpec.ICON_ATTRIBUTE));
            Assert.Null(spec.GetTypeAttributeValue("missing"));
            // Both the subclass built with an explicit type and a plain spec report
            // DEFAULT_TYPE_NAME as their base.
            Assert.Equal(ModelSpec.DEFAULT_TYPE_NAME, new ChildModelSpec().BaseTypeName);
            Assert.Equal(ModelSpec.DEFAULT_TYPE_NAME, spec.BaseTypeName);
            Assert.False(spec.IsMixin());
            Assert.False(new ModelSpec().IsMixin());
            Assert.Null(spec.GetPropertySpec("missing"));
        }

        [Fact]
        public void SpecRoundTripKeepsSpecTypeLabelAndClass()
        {
            ModelSpec spec = new ModelSpec("Tagged", "Tag", null, ModelSpec.SPEC_TYPE_MIXIN);
            spec.Label = "Tags";
            // The round trip is Serialize to ModelSpecData, then XmlSerializer to a string, then
            // Deserialize. The mixin spec type and the label must survive it.
            ModelSpec back = ModelSpec.Deserialize(Utils.SerializeObjectToString(spec.Serialize(), new XmlSerializer(typeof(ModelSpecData))));
            Assert.True(back.IsMixin());
            Assert.Equal("Tags", back.Label);
            // The second constructor argument comes back as ModelObjectClassName.
            ModelSpec type = ModelSpec.Deserialize(Utils.SerializeObjectToString(new ModelSpec("Part", "PartObject").Serialize(), new XmlSerializer(typeof(ModelSpecData))));
            Assert.Equal("PartObject", type.ModelObjectClassName);
        }

        [Fact]
        public void EnumeratedPropertyWithOutsideDefaultTakesAnEnumeration()
        {
            ModelSpec spec = new ModelSpec("Part");
            // The default "purple" is not among the enumerations, so adding the spec replaces it
            // with "red". The first argument of AddPropertySpec becomes the category.
            StringSpec colour = new StringSpec("purple");
            colour.Enumerations.Add(new Variant(VariantDataType.STRING, "red"));
            spec.AddPropertySpec("user", "colour", colour);
            Assert.Equal("red", spec.GetPropertySpec("colour").DefaultValue.GetString());
            Assert.Equal("user", spec.GetPropertySpec("colour").Category);
        }

        [Fact]
        public void ChildSpecsRejectDuplicatesAndRecordRequiredOnes()
        {
            ChildModelSpec spec = new ChildModelSpec();
            spec.Add(new ChildSpec { Name = "part", Occurs = "required", Type = "Part" });
            // An occurrence of "required" is recorded, so IsChildRequired reports true.
            Assert.True(spec.IsChildRequired("part"));
            // A second child named "part" is rejected as a duplicate, and "a?" is rejected as a
            // name. Both throw exactly Exception.
            Assert.Throws<Exception>(() => spec.Add(new ChildSpec { Name = "part", Occurs = "optional", Type = "Part" }));
            Assert.Throws<Exception>(() => spec.Add(new ChildSpec { Name = "a?", Occurs = "optional", Type = "Part" }));
            spec.Add(new ChildSpec { Name = "x", Occurs = "list", Type = "Part" });
            spec.Add(new ChildSpec { Name = "y", Occurs = "list", Type = "Part" });
            Assert.Equal(2, spec.Children.Count);
        }

        [Fact]
        public void ExtensionsMergeMixinsAndCustomActionsOnce()
        {
            ModelSpec spec = new ModelSpec("Part");
            ModelScript first = new ModelScript();
            // Both extensions carry the same Tools/Mesh action. After ApplyExtensions it appears
            // once, under its last path segment "Mesh", followed by "Solve".
            first.CustomActions.Add(new CustomAction("Tools/Mesh", "mesh()", "modify"));
            ModelScript second = new ModelScript();
            second.CustomActions.Add(new CustomAction("Tools/Mesh", "mesh()", "modify"));
            second.CustomActions.Add(new CustomAction("Solve", "solve()", "access"));
            spec.AddExtension(new Extension { Mixins = new HashSet<string> { "meshable" }, CustomActions = first });
            spec.AddExtension(new Extension { Mixins = new HashSet<string> { "solvable" }, CustomActions = second });
            spec.ApplyExtensions();
            // The mixins are sorted before comparing because the merged set has no fixed order.
            Assert.Equal(new[] { "meshable", "solvable" }, spec.Mixins.OrderBy(m => m));
            Assert.Equal(new[] { "Mesh", "Solve" }, spec.GetCustomActions().CustomActions.Select(a => a.Name));
        }

        [Fact]
        public void CustomActionSplitsNameAndPermissionsAndComparesByValue()
        {
            // "A/B/C" splits into the name "C" and parents "A" and "B". "a, ,b,a" yields "a", "b",
            // "a": blank entries are dropped, but duplicates are kept.
            CustomAction action = new CustomAction("A/B/C", "run()", "a, ,b,a");
            Assert.Equal("C", action.Name);
            Assert.Equal(new[] { "A", "B" }, action.Parents);
            Assert.Equal(new[] { "a", "b", "a" }, action.Permissions);
            CustomAction same = new CustomAction("A/B/C", "run()", "a,b,a");
            // Equality and hash come from the values, so a blank permission entry does not matter.
            // Fewer parents, or a missing permission, make actions unequal.
            Assert.Equal(action, same);
            Assert.Equal(action.GetHashCode(), same.GetHashCode());
            Assert.NotEqual(action, new CustomAction("A/C", "run()", "a,b,a"));
            Assert.NotEqual(action, new CustomAction("A/B/C", "run()", "a,b"));
        }

        [Fact]
        public void QuerySerializesConditionsMatchSubExpressionsAndDates()
        {
            Query query = new Query("Simulation");
            QueryOperation op = new QueryOperation();
            op.SetMatch(QueryMatch.ANY);
            op.SetAllowSubExpressionSearch(true);
            // The top operation matches ANY row and allows sub-expressions. Its rows check LIKE,
            // list-doesn't-contain and list-contains, the last with a two-item list.
            op.AddRow(query.CreateQueryRow("name", Condition.LIKE, "wing*"));
            op.AddRow(query.CreateQueryRow("tags", Condition.LIST_DOESNT_CONTAIN, "old"));
            op.AddRow(query.CreateQueryRow("tags", Condition.LIST_CONTAINS, new List<string> { "a", "b" }));
            DateTimeOffset date = new DateTimeOffset(2020, 1, 2, 3, 4, 5, TimeSpan.FromHours(1));
            QueryOperation sub = new QueryOperation();
            // LocalDateTime turns the +01:00 instant into machine-local time, so the instant stays
            // the same in any time zone.
            sub.AddRow(query.CreateQueryRow("creationTime", Condition.GREATER_OR_EQUAL, date.LocalDateTime));
            sub.AddRow(query.CreateQueryRow("size", Condition.NOT_EQUAL, 5L));
            op.AddSubExpression(sub);
            query.SetOp(op);
            query.SetPath("/My Data");

            // Serialize produces XML for the Search type, which is read back to inspect the raw
            // fields.
            Search search = (Search)Utils.DeserializeStringToObject(query.Serialize(), new XmlSerializer(typeof(Search)));
            Assert.Equal(Query.PROPERTY_SEARCH, search.type);
            Assert.Equal("/My Data", search.parentPath);
            Assert.Equal(SearchOperation.any, search.@operator.operation);
            // The conditions map to the wire strings "jcr:like", "ne" and "=". The list value is
            // joined as "a,b", and each row carries the query's type name.
            Assert.Equal(new[] { "jcr:like", "ne", "=" }, search.@operator.row.Select(r => r.condition));
            Assert.Equal("a,b", search.@operator.row[2].value);
            Assert.Equal("Simulation", search.@operator.row[0].typeName);
            SearchOperator nested = Assert.Single(search.@operator.@operator);
            // The nested operation was given no match and serializes as all. Its conditions become
            // ">=" and "!=".
            Assert.Equal(SearchOperation.all, nested.operation);
            Assert.Equal(new[] { ">=", "!=" }, nested.row.Select(r => r.condition));
            // DateTimeOffset equality compares instants, so the parsed value only has to denote
            // the same moment. The long 5 is written as "5".
            Assert.Equal(date, DateTimeOffset.Parse(nested.row[0].value));
            Assert.Equal("5", nested.row[1].value);
        }

        [Fact]
        public void ModelObjectRoundTripsEveryVariantType()
        {
            ModelObject obj = new ModelObject();
            obj.Name = "wing";
            obj.Path = "/My Data/wing";
            obj.SetContainer(true);
            DateTime when = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            // The string holds markup characters, which must be escaped and restored on the round
            // trip.
            obj.SetUserProperty("text", new Variant(VariantDataType.STRING, "a<b>"));
            obj.SetUserProperty("flag", new Variant(VariantDataType.BOOLEAN, true));
            obj.SetUserProperty("count", new Variant(VariantDataType.LONG, 42L));
            // The double 0.1 and the UTC date must come back exactly equal.
            obj.SetUserProperty("ratio", new Variant(VariantDataType.DOUBLE, 0.1));
            obj.SetUserProperty("when", new Variant(VariantDataType.DATE, when));
            obj.SetUserProperty("tags", VariantFactory.CreateVariant(new List<string> { "x", "y" }));
            obj.SetUserProperty("owner", new Variant(VariantDataType.HARD_REFERENCE, new Reference { Name = "alice", Path = "/Users/alice", ArchiveId = "7" }));
            obj.SetUserProperty("map", new Variant(VariantDataType.MAP, new Dictionary<string, Variant> { { "k", new Variant(VariantDataType.LONG, 3L) } }));
            obj.AddProperty("__user__", "extra", new Variant(VariantDataType.STRING, "e"));

            ModelObject back = ModelObject.Deserialize(obj.Serialize());
            Assert.True(back.IsContainer());
            // Marking the object as a container also makes its reference type CONTAINER after
            // deserialization.
            Assert.Equal(ReferenceType.CONTAINER, back.RefType);
            Assert.Equal("a<b>", back.GetProperty("text").GetString());
            Assert.True(back.GetProperty("flag").GetBoolean());
            Assert.Equal(42L, back.GetProperty("count").GetLong());
            Assert.Equal(0.1, back.GetProperty("ratio").GetDouble());
            Assert.Equal(when, back.GetProperty("when").GetDate());
            Assert.Equal(new[] { "x", "y" }, back.GetProperty("tags").GetStringList());
            Assert.Equal("/Users/alice", ((Reference)back.GetProperty("owner").Value).Path);
            Assert.Equal(3L, ((Dictionary<string, Variant>)back.GetProperty("map").Value)["k"].GetLong());
            // AddProperty records the category in DynamicProperties under the property name.
            Assert.Equal("__user__", back.DynamicProperties["extra"]);
            // RemoveProperty is expected to drop the property added with AddProperty, while the
            // one set through SetUserProperty is still found afterwards.
            back.RemoveProperty("extra");
            back.RemoveProperty("text");
            Assert.Null(back.GetProperty("extra"));
            Assert.NotNull(back.GetProperty("text"));
        }

        [Fact]
        public void AddPropertyRejectsInvalidAndTakenNames()
        {
            ModelObject obj = new ModelObject();
            obj.AddProperty("__user__", "size", new Variant(VariantDataType.LONG, 1L));
            // Reusing a taken name, or using a name containing ':', throws InvalidNameException.
            Assert.Throws<InvalidNameException>(() => obj.AddProperty("__user__", "size", new Variant(VariantDataType.LONG, 2L)));
            Assert.Throws<InvalidNameException>(() => obj.AddProperty("__user__", "a:b", new Variant(VariantDataType.LONG, 2L)));
        }

        [Fact]
        public void LockExpiryAndLocalPermissionsReadTheProperties()
        {
            ModelObject obj = new ModelObject();
            // An empty object is neither locked nor granted any permission.
            Assert.False(obj.IsLocked("alice"));
            Assert.False(obj.HasPermission("modify"));
            obj.Path = "/My Data/x";
            // With locking enabled and the item checked out by alice, it counts as locked for
            // alice, not for bob, and IsCheckedOut("alice") stays false.
            obj.SetUserProperty("checkinPolicy", new Variant(VariantDataType.STRING, "lockingEnabled"));
            obj.SetUserProperty("checkedOutBy", new Variant(VariantDataType.STRING, "alice"));
            obj.SetUserProperty("__vm-voi__", new Variant(VariantDataType.STRING, ""));
            // HasPermission reads this list, so "modify" is granted and "delete" is not.
            obj.SetUserProperty("__allowed_actions__", VariantFactory.CreateVariant(new List<string> { "access", "modify" }));
            Assert.True(obj.IsLocked("alice"));
            Assert.False(obj.IsLocked("bob"));
            Assert.False(obj.IsCheckedOut("alice"));
            Assert.True(obj.HasPermission("modify"));
            Assert.False(obj.HasPermission("delete"));

            // With the first flag true, a date a day in the past makes the object expired and a
            // day ahead does not. With the flag false it is never expired, whatever the date.
            obj.SetRetentionPolicy(true, false, DateTime.Now.AddDays(-1));
            Assert.True(obj.IsExpired());
            obj.SetRetentionPolicy(true, false, DateTime.Now.AddDays(1));
            Assert.False(obj.IsExpired());
            obj.SetRetentionPolicy(false, false, DateTime.Now.AddDays(-1));
            Assert.False(obj.IsExpired());
        }

        [Fact]
        public void SetPermissionsOverwritesOrAppends()
        {
            ModelObject obj = new ModelObject();
            ModelObject alice = new ModelObject { Name = "alice" };
            ModelObject team = new ModelObject { Name = "team" };
            obj.SetPermissions(ModelSpec.MODIFY_ACTION, new[] { alice });
            // With true, the new references are appended after the existing ones, so the list
            // holds alice then team. Without it, a later call replaces the list.
            obj.SetPermissions(ModelSpec.MODIFY_ACTION, new[] { team }, true);
            Variant modify = obj.GetProperty("__modify_permission__");
            Assert.Equal(new[] { "alice", "team" }, modify.GetVariants().Select(v => ((Reference)v.Value).Name));
            obj.SetPermissions(ModelSpec.MODIFY_ACTION, new[] { alice });
            Assert.Single(obj.GetProperty("__modify_permission__").GetVariants());
        }

        [Fact]
        public void NumberSpecsClampTheirDefault()
        {
            IntSpec count = new IntSpec(50);
            // A max of 10 clamps the default of 50 down to 10. A min of 20 then lifts it to 20,
            // and getMin reports 20.
            count.SetMax(10);
            Assert.Equal(10L, count.DefaultValue.GetLong());
            count.SetMin(20);
            Assert.Equal(20L, count.DefaultValue.GetLong());
            Assert.Equal(20L, count.getMin());
            RealSpec ratio = new RealSpec(0.5);
            // A NaN max leaves the default of 0.5 untouched.
            ratio.SetMax(double.NaN);
            Assert.Equal(0.5, ratio.DefaultValue.GetDouble());
            ratio.Multivalued = true;
            // Once the spec is multivalued, a min of 1.0 does not lift the default of 0.5.
            ratio.SetMin(1.0);
            Assert.Equal(0.5, ratio.DefaultValue.GetDouble());
        }

        [Fact]
        public void DetailsMatchCredentialsAndEqualThemselves()
        {
            ConnectionDetails details = new ConnectionDetails("c", new Uri("http://h"), "Default", "alice", "pw".ToCharArray(), true, false);
            // The username match is case sensitive, and a password that differs by one character
            // or has an extra character fails.
            Assert.True(details.CredentialsMatch("alice", "pw"));
            Assert.False(details.CredentialsMatch("Alice", "pw"));
            Assert.False(details.CredentialsMatch("alice", "pw2"));
            Assert.False(details.CredentialsMatch("alice", "px"));
            Assert.Throws<NullReferenceException>(() => details.CredentialsMatch("alice", null));
            Assert.True(details.Equals(details));
            ConnectionDetails same = new ConnectionDetails("c", new Uri("http://h"), "Other", "alice", "pw".ToCharArray(), false, false);
            // The copy differs only in its workspace and first flag, yet it is equal and hashes
            // the same, so neither takes part in equality.
            Assert.True(details.Equals(same));
            Assert.Equal(details.GetHashCode(), same.GetHashCode());
            // A different password makes details unequal.
            Assert.False(details.Equals(new ConnectionDetails("c", new Uri("http://h"), "Default", "alice", "px".ToCharArray(), true, false)));
            ConnectionDetails empty = new ConnectionDetails("c", new Uri("http://h"), "Default", "alice", new char[0], true, false);
            // An empty password and a null password are asserted not to be equal.
            Assert.False(empty.Equals(new ConnectionDetails("c", new Uri("http://h"), "Default", "alice", null, true, false)));
        }
    }
}
