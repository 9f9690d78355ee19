// Stand-in for the remote services the apps call: the lineup builder's (LHQX) data files.
namespace Stubs.Services;

static class Lhqx
{
    // GET s3 .../lhqx/sports/{yyyy}/{MM}/{dd}.json: the builder's sports per site (lower-case site name → sport names).
    public static IResult Sports(string yyyy, string mm, string dd) =>
        Results.Text(File.ReadAllText(Path.Combine(Paths.DataDir, "lhqx_sports.json")), "application/json");
}
