// 読み込まれているが、このプロジェクトでは中身を持たない名前空間
namespace Common.Define { }
namespace Extensions { }
namespace BestHTTP.SignalR.Connections { }
namespace BestHTTP.SignalR.Connections.TransportConnectionStates { }
