// Stand-in for the BestHTTP SignalR types that NurieJsonLoadManager declares and never uses.
namespace BestHTTP.SignalR { public class Connection { } }
namespace BestHTTP.SignalR.Hubs { public class Hub { } public class DemoHub : Hub { } public class TypedDemoHub : Hub { } }
