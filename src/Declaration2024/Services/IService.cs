using InputClasses;

namespace Declaration2024.Services
{
    /// <summary>
    /// Хранит текущий объект декларации <see cref="DeclarationClass"/>
    /// </summary>
    public interface IService
    {
        DeclarationClass GetCurrentDeclarationClass();
        void UpdateDeclarationClass(DeclarationClass declaration);
    }
}
