// Named only by using directives.
namespace net.taltaza.adql.function { }
namespace net.taltaza.adql.code_gen.csharp { }
