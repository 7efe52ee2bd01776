/*
 * Both enums are stored in a single byte each, and the status values are spaced apart rather than
 * consecutive.
 */
namespace Tallenor.Framework
{
    public enum Gender : byte
    {
        保密 = 0,
        男 = 1,
        女 = 2,
    }

    public enum QQStatus : byte
    {
        未知 = 0,
        删除 = 2,
        在线 = 10,
        离线 = 20,
        离开 = 30,
        隐身 = 40,
        忙碌 = 50,
        Q我吧 = 60,
        请勿打扰 = 70,
        微信在线 = 201,
        微信接收离线消息 = 250,
    }
}
