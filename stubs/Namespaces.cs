// Stand-in for the Welririx framework: namespaces the module imports that hold nothing it calls.
namespace Welririx.Core.Business.DataAccess { }
namespace Welririx.Core.Meta { }
namespace Welririx.Core.Report { }
namespace Welririx.Core.Utilities { }
namespace Welririx.Core.Security { }
namespace Welririx.ControlLoader { }
namespace Welririx.Lib { }
namespace Welririx.Data { }
namespace Welririx.Logging { }
namespace Welririx.Scripting { }
namespace Welririx.Security { }
namespace Welririx.Reporting { }
namespace Welririx.CommonConstructs { }
namespace Welririx.Search.Constants { }
