/*
 * Implemented by types that can return a list of LogoType values.
 */
using System.Collections.Generic;
using Assets.Scripts.Components.Synopsis;

public interface IComposedLogo
{
    List<LogoType> GetComposedLogoList();
}
