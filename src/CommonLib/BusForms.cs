// 画面部品用の名前空間 (using されるだけで中身は使われていない)
namespace CommonLib.BusForms
{
}
