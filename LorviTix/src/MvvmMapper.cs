/*
 * Gets a page type name by swapping "ViewModel" for "View" in the model's name.
 */
using FreshMvvm;
using System;

namespace LorviTix
{
    public class MvvmMapper : IFreshPageModelMapper
    {
        public string GetPageTypeName(Type pageModelType)
        {
            // For example, "LorviTix.ViewModel.HomeViewModel, LorviTix" becomes
            // "LorviTix.View.HomeView, LorviTix".
            return pageModelType.AssemblyQualifiedName.Replace("ViewModel", "View");
        }
    }
}
