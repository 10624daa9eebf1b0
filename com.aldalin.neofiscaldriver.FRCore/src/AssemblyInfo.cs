#region Using Directives

using System;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#endregion

[assembly: System.Resources.NeutralResourcesLanguage( "" )]
[assembly: CLSCompliant( false )]

[assembly: AssemblyCompany( "Example Software LLC" )]
[assembly: AssemblyProduct( "NeoFiscalDriver" )]
[assembly: AssemblyCopyright( "Copyright @ 2022 Example Software LLC" )]
[assembly: AssemblyDescription( "Example Software NeoFiscalDriver implementation for Nepal fiscal devices" )]
[assembly: AssemblyCulture( "" )]
[assembly: AssemblyInformationalVersion( "3.0.0.0" )]
[assembly: AssemblyFileVersion( "3.0.1.0" )]
[assembly: AssemblyVersion( "3.0.1.0" )]
[assembly: AssemblyTrademark( "Example Software" )]
[assembly: Guid("d5aabb9b-0c5f-4a5d-956e-4cbda47f3323")]
