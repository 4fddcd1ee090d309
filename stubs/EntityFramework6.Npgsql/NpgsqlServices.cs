// Stand-in for the EntityFramework6.Npgsql package, which the registry does not serve:
// an EF6 provider for PostgreSQL that hands the database work to Npgsql.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace Npgsql
{
    public class NpgsqlServices : DbProviderServices
    {
        public static readonly NpgsqlServices Instance = new NpgsqlServices();

        NpgsqlServices()
        {
            DbProviderFactories.RegisterFactory("Npgsql", NpgsqlFactory.Instance);
            AddDependencyResolver(new ExecutionStrategyResolver<BufferingStrategy>("Npgsql", null, () => new BufferingStrategy()));
        }

        protected override string GetDbProviderManifestToken(DbConnection connection) => "15";

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) => new Manifest();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            // Only query trees are accepted in this stub; insert, update, delete and function
            // trees fail this cast, whereas the real provider translates them.
            var tree = (DbQueryCommandTree)commandTree;
            var command = new NpgsqlCommand(Sql(tree.Query));
            foreach (var parameter in tree.Parameters)
                command.Parameters.Add(new NpgsqlParameter { ParameterName = parameter.Key });
            return CreateCommandDefinition(command);
        }

        /// <summary>
        /// Only scans, filters, projections, property and variable references, string constants,
        /// equality and parameter references are translated in this stub; any other expression
        /// throws NotSupportedException, whereas the real provider emits SQL for the full
        /// expression set.
        /// </summary>
        static string Sql(DbExpression e) => e switch
        {
            DbScanExpression s => "SELECT * FROM " + s.Target.Schema + "." + s.Target.Name,
            DbFilterExpression f => "SELECT * FROM (" + Sql(f.Input.Expression) + ") AS " + f.Input.VariableName + " WHERE " + Sql(f.Predicate),
            DbProjectExpression p => "SELECT " + Columns((DbNewInstanceExpression)p.Projection) + " FROM (" + Sql(p.Input.Expression) + ") AS " + p.Input.VariableName,
            DbPropertyExpression p => Sql(p.Instance) + "." + p.Property.Name,
            DbVariableReferenceExpression v => v.VariableName,
            DbConstantExpression c => "'" + ((string)c.Value).Replace("'", "''") + "'",
            DbComparisonExpression c when c.ExpressionKind == DbExpressionKind.Equals => Sql(c.Left) + " = " + Sql(c.Right),
            DbParameterReferenceExpression p => "@" + p.ParameterName,
            _ => throw new NotSupportedException(e.ExpressionKind.ToString())
        };

        static string Columns(DbNewInstanceExpression row) =>
            string.Join(", ", row.Arguments.Zip(((RowType)row.ResultType.EdmType).Properties, (a, c) => Sql(a) + " AS " + c.Name));
    }

    class Manifest : DbXmlEnabledProviderManifest
    {
        const string Xml = @"<ProviderManifest Namespace=""Npgsql"" xmlns=""http://schemas.microsoft.com/ado/2006/04/edm/providermanifest""><Types>
<Type Name=""int4"" PrimitiveTypeKind=""Int32"" />
<Type Name=""text"" PrimitiveTypeKind=""String""><FacetDescriptions><MaxLength Constant=""true"" DefaultValue=""1073741823"" /><Unicode DefaultValue=""true"" /><FixedLength DefaultValue=""false"" /></FacetDescriptions></Type>
<Type Name=""date"" PrimitiveTypeKind=""DateTime""><FacetDescriptions><Precision Constant=""true"" DefaultValue=""0"" /></FacetDescriptions></Type>
</Types></ProviderManifest>";

        public Manifest() : base(XmlReader.Create(new StringReader(Xml))) { }

        public override TypeUsage GetEdmType(TypeUsage storeType) =>
            TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind));

        /// <summary>
        /// This stub throws here, whereas the real manifest maps EDM types to PostgreSQL store
        /// types.
        /// </summary>
        public override TypeUsage GetStoreType(TypeUsage edmType) => throw new NotSupportedException();

        protected override XmlReader GetDbInformation(string informationType) => throw new NotSupportedException();
    }

    // Runs each operation once; RetriesOnFailure makes EF buffer results, since PostgreSQL runs one command at a time on a connection.
    class BufferingStrategy : IDbExecutionStrategy
    {
        public bool RetriesOnFailure => true;
        public void Execute(Action operation) => operation();
        public TResult Execute<TResult>(Func<TResult> operation) => operation();
        public Task ExecuteAsync(Func<Task> operation, CancellationToken cancellationToken) => operation();
        public Task<TResult> ExecuteAsync<TResult>(Func<Task<TResult>> operation, CancellationToken cancellationToken) => operation();
    }
}
