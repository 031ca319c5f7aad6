// Stand-in of the site platform's context (SeldaZa.Common): the real host is not here. It hands out
// one NHibernate session per web request, closed by AbleContextModule when the request ends (one per
// thread outside a request), over the SQLite database of the "Store" connection string, and the store
// whose StoreUrl is the "StoreUrl" app setting.
using System;
using System.Linq;
using System.Web;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Dialect;
using NHibernate.Driver;
using NHibernate.Mapping.ByCode;
using NHibernate.Tool.hbm2ddl;
using SeldaZa.Stores;

namespace SeldaZa.Common
{
    public class AbleContext
    {
        [ThreadStatic]
        private static AbleContext threadContext;

        public static AbleContext Current
        {
            get
            {
                HttpContext http = HttpContext.Current;
                if (http == null) return threadContext ?? (threadContext = new AbleContext());
                var context = (AbleContext)http.Items[typeof(AbleContext)];
                if (context == null) http.Items[typeof(AbleContext)] = context = new AbleContext();
                return context;
            }
        }

        public Database Database { get; } = new Database();
        public Store Store { get; } = new Store { StoreUrl = System.Configuration.ConfigurationManager.AppSettings["StoreUrl"] };
    }

    public class Database
    {
        private static readonly Lazy<ISessionFactory> factory = new Lazy<ISessionFactory>(BuildFactory);
        private ISession session;

        public ISession GetSession()
        {
            return session ?? (session = factory.Value.OpenSession());
        }

        public void Close()
        {
            session?.Dispose();
            session = null;
        }

        /// <summary>
        /// Maps each class of the platform that has an Id to a table of its name; a reference to another
        /// entity is a column of the property's name followed by Id. Value columns are not null, with
        /// the default 0 (dates: the current time). Missing tables are made at the first use.
        /// </summary>
        private static ISessionFactory BuildFactory()
        {
            Type[] entities = typeof(Database).Assembly.GetTypes()
                .Where(type => !type.IsAbstract && type.GetProperty("Id") != null).ToArray();
            var mapper = new ConventionModelMapper();
            mapper.IsEntity((type, declared) => entities.Contains(type));
            mapper.IsRootEntity((type, declared) => entities.Contains(type));
            mapper.IsPersistentId((member, declared) => member.Name == "Id");
            mapper.BeforeMapClass += (inspector, type, map) =>
            {
                map.Lazy(false);
                map.Id(id => id.Generator(Generators.Native));
            };
            mapper.BeforeMapManyToOne += (inspector, member, map) => map.Column(member.LocalMember.Name + "Id");
            mapper.BeforeMapProperty += (inspector, member, map) =>
            {
                Type type = member.LocalMember.GetPropertyOrFieldType();
                if (!type.IsValueType) return;
                map.NotNullable(true);
                map.Column(column => column.Default(type == typeof(DateTime) ? "CURRENT_TIMESTAMP" : "0"));
            };
            var configuration = new Configuration();
            configuration.DataBaseIntegration(db =>
            {
                db.Dialect<SQLiteDialect>();
                db.Driver<MonoSqliteDriver>();
                db.ConnectionStringName = "Store";
            });
            configuration.AddMapping(mapper.CompileMappingFor(entities));
            new SchemaUpdate(configuration).Execute(false, true);
            return configuration.BuildSessionFactory();
        }
    }

    /// <summary>Closes the request's session when the request ends.</summary>
    public class AbleContextModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.EndRequest += (sender, e) => (application.Context.Items[typeof(AbleContext)] as AbleContext)?.Database.Close();
        }

        public void Dispose() { }
    }

    /// <summary>NHibernate driver for Mono's SQLite provider (Mono.Data.Sqlite), set up as its SQLite20Driver.</summary>
    public class MonoSqliteDriver : ReflectionBasedDriver
    {
        public MonoSqliteDriver()
            : base("Mono.Data.Sqlite", "Mono.Data.Sqlite", "Mono.Data.Sqlite.SqliteConnection", "Mono.Data.Sqlite.SqliteCommand") { }

        public override bool UseNamedPrefixInSql => true;
        public override bool UseNamedPrefixInParameter => true;
        public override string NamedPrefix => "@";
        public override bool SupportsMultipleOpenReaders => false;
    }
}
