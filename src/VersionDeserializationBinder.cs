using System;
using System.Reflection;
using System.Runtime.Serialization;

/// <summary>
/// Use this to upgrade from v1 to v2 of a library.
/// </summary>
public sealed class VersionDeserializationBinder : SerializationBinder
{
    public override Type BindToType( string assemblyName, string typeName )
    {
        if ( !string.IsNullOrEmpty( assemblyName ) && !string.IsNullOrEmpty( typeName ) )
            {
                Type typeToDeserialize = null;

                // The stored assembly name is swapped for the running one, so types saved by
                // another build still resolve. An empty name returns null, which leaves binding to
                // the formatter.
                assemblyName = Assembly.GetExecutingAssembly().FullName;

                // The following line of code returns the type.
                typeToDeserialize = Type.GetType( String.Format( "{0}, {1}",
                                                                 typeName, assemblyName ) );

                return typeToDeserialize;
            }

            return null;
    }
}
