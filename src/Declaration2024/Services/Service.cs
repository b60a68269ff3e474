using InputClasses;

namespace Declaration2024.Services
{
    /// <summary>
    /// Реализация сервиса, управляющего объектом декларации - класса <see cref="InputClasses.DeclarationClass"/>
    /// </summary>
    public class Service : IService
    {
        /// <summary>
        /// Holds one shared return; every caller that reads it gets the same object, not a copy.
        /// </summary>
        private DeclarationClass _declaration;

        public Service(DeclarationClass declarationClass)
        {
            _declaration = declarationClass;
        }

        /// <summary>
        /// Обновление объекта класса <see cref="InputClasses.DeclarationClass"/>
        /// </summary>
        /// <param name="declaration">Новый объект класса <see cref="InputClasses.DeclarationClass"/>
        /// </param>
        public void UpdateDeclarationClass(InputClasses.DeclarationClass declaration)
        {
            // Replaces the reference only; objects already taken from GetCurrentDeclarationClass
            // keep pointing to the previous return.
            _declaration = declaration;
        }

        /// <summary>
        /// Возвращает объект класса <see cref="InputClasses.DeclarationClass"/>
        /// </summary>
        /// <returns>объект класса <see cref="InputClasses.DeclarationClass"/></returns>
        public InputClasses.DeclarationClass GetCurrentDeclarationClass()
        {
            return _declaration;
        }
    }
}
