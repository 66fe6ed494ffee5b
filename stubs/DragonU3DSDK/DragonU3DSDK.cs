// Stand-in for the namespace that PenModel.cs and SoundControlGame.cs import; nothing of it is called.
namespace DragonU3DSDK
{
}
