/*
 * Declares an empty public class with no members.
 */
namespace MyApp.AlbaransVentaFormStd.Plugin;
public class AlbaraVentaStdPlugin {   
}
